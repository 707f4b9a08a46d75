using System;

namespace Vector_Functions_3D
{
	/// <summary>
	/// Camera controls of the Controls panel (each movement goes on while its button is held,
	/// until its cancel) and the typed repositioning of the drawing pointer.
	/// </summary>
	public class Controls3D
	{
		public World3D world;
		public Renderer renderer;

		public bool ResetPointerPos;
		public int position_ptnX, position_ptnY, position_ptnZ;
		public int reconcile;

		public Controls3D(World3D world)
		{
			this.world = world;
			renderer = world.renderer;
			world.Container._3DController = this;
		}

		public void DisplaceCameraI(double distance, int direction) { throw new NotImplementedException(); }
		public void CancelDisplaceCamera() { throw new NotImplementedException(); }
		public void MoveSidewaysI(double distance) { throw new NotImplementedException(); }
		public void CancelMoveSideways() { throw new NotImplementedException(); }
		public void moveUpOrDownI(double direction) { throw new NotImplementedException(); }
		public void cancelMoveUpOrDown() { throw new NotImplementedException(); }
		public void moveVerticallyI(double direction) { throw new NotImplementedException(); }
		public void cancelMoveVertically() { throw new NotImplementedException(); }
		public void RepositionPointerX(double value, double screenX, double screenY) { throw new NotImplementedException(); }
		public void RepositionPointerY(double value, double screenX, double screenY) { throw new NotImplementedException(); }
		public void RepositionPointerZ(double value, double screenX, double screenY) { throw new NotImplementedException(); }
	}
}
