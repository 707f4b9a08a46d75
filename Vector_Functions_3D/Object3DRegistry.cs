using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Vector_Functions_3D
{
    /// <summary>
    /// An Object 3D: a set of group ids whose lines, polygons and texts move, rotate, clone and
    /// show as wireframe together. The property order is the Object3DEditor grid's column order:
    /// it shows Object3DId (read-only), hides the next eight and reads its Linked GroupIds list
    /// box at cell 9. The list box binds ItemsSource to GroupList and DisplayMemberPath and
    /// SelectedValuePath to this row's GroupName and GroupId, which hold the member names of
    /// GroupIdClass.
    /// </summary>
    public class Object3DRegistry
    {
        private static int lastObject3DId;

        public int Object3DId { get; private set; }
        /// <summary>The same id under the other name it had; callers use Object3DId.</summary>
        public int Obj3DId { get { return Object3DId; } }
        public List<int> GroupsIds { get; set; }
        public List<GroupIdClass> GroupList { get; private set; } = new List<GroupIdClass>();
        public string GroupName { get { return nameof(GroupIdClass.GroupName); } }
        public string GroupId { get { return nameof(GroupIdClass.GroupId); } }
        /// <summary>The caption of the Show WireFrame cell, which its click handler switches on.</summary>
        public string Wireframe { get; set; } = "Set Wireframe";
        public string Update { get { return "Update"; } }
        public string Delete { get { return "Delete"; } }

        /// <summary>A new Object 3D of the groups, with the next id.</summary>
        public Object3DRegistry(List<int> groupsIds)
        {
            Object3DId = ++lastObject3DId;
            GroupsIds = groupsIds;
        }

        /// <summary>An Object 3D read from a .3dvc file, with its saved id.</summary>
        public Object3DRegistry(int object3DId, List<int> groupsIds)
        {
            Object3DId = object3DId;
            lastObject3DId = Math.Max(lastObject3DId, object3DId);
            GroupsIds = groupsIds;
        }

        /// <summary>
        /// Rebuilds GroupList from the editor's group pick list (ListBoxItems tagged with the group
        /// id): this object's groups are selected and keep the plain style, the others keep the
        /// pick list's style, which stops the groups of other objects from taking focus.
        /// </summary>
        public void UpdateGroupIdsCollection(ItemCollection groupItems)
        {
            List<GroupIdClass> groupList = new List<GroupIdClass>();
            foreach (ListBoxItem item in groupItems)
            {
                int groupId = Convert.ToInt32(item.Tag);
                bool linked = GroupsIds.Contains(groupId);
                groupList.Add(new GroupIdClass
                {
                    GroupId = groupId,
                    GroupName = Convert.ToString(item.Content),
                    IsSelected = linked,
                    GroupStyle = linked ? null : item.Style
                });
            }
            GroupList = groupList;
        }

        /// <summary>A group in an Object 3D row's list box.</summary>
        public class GroupIdClass
        {
            private object groupStyle;

            public int GroupId { get; set; }
            public string GroupName { get; set; }
            public bool IsSelected { get; set; }
            /// <summary>The style of the group's list box item (kept untyped so the class loads without WPF).</summary>
            public Style GroupStyle { get { return (Style)groupStyle; } set { groupStyle = value; } }
        }
    }
}
