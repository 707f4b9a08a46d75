namespace Vector_Functions_3D
{
	/// <summary>
	/// TEMPORARY, on branch world only: the two seam members that branch draw declares in
	/// World3D.Draw.cs (ENGINE_CONTRACT seams 1 and 4), so that this branch builds alone. Delete
	/// this file when draw is merged: draw's ACStartPoint field and UpdateDrawing method replace
	/// these declarations (the partial method without a body compiles its calls away).
	/// </summary>
	public partial class World3D
	{
		public Vector3 ACStartPoint;

		partial void UpdateDrawing();
	}
}
