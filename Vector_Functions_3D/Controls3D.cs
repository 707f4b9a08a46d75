using System;
using System.Windows.Threading;

namespace Vector_Functions_3D
{
	/// <summary>
	/// Camera controls of the Controls panel (each movement goes on while its button is held,
	/// until its cancel) and the placing of the drawing pointer: by the mouse (through the
	/// renderer), by a reset, or by a typed coordinate.
	/// </summary>
	public class Controls3D
	{
		public World3D world;
		public Renderer renderer;

		// When set, the next frame puts the drawing pointer at the shown coordinates
		// (position_ptnX, position_ptnY, position_ptnZ); the drawing modes set 0, 0, 0, the centre axis.
		public bool ResetPointerPos;
		public int position_ptnX, position_ptnY, position_ptnZ;
		// Set after a typed reposition, which moves the mouse onto the pointer: while the mouse
		// stays on that pixel its hand-overs leave the typed position as it is.
		public int reconcile;

		// A held button repeats its step every RepeatMilliseconds; each is 0 while its button is up.
		private const int RepeatMilliseconds = 100;
		private const double LookStepDegrees = 2, VerticalStep = 1;
		private double forwardStep, sidewaysStep, lookStep, verticalStep;
		private DispatcherTimer moveTimer = new DispatcherTimer();

		public Controls3D(World3D world)
		{
			this.world = world;
			renderer = world.renderer;
			world.Container._3DController = this;
			moveTimer.Interval = TimeSpan.FromMilliseconds(RepeatMilliseconds);
			moveTimer.Tick += (sender, e) => step();
		}

		/// <summary>Steps the camera along its view on the ground by |distance|: forward for direction 1, back for 0.</summary>
		public void DisplaceCameraI(double distance, int direction)
		{
			forwardStep = direction == 1 ? Math.Abs(distance) : -Math.Abs(distance);
			start();
		}

		public void CancelDisplaceCamera()
		{
			forwardStep = 0;
			stopWhenIdle();
		}

		/// <summary>Steps the camera right (positive) or left; round the radial centre while LockRadial holds.</summary>
		public void MoveSidewaysI(double distance)
		{
			sidewaysStep = distance;
			start();
		}

		public void CancelMoveSideways()
		{
			sidewaysStep = 0;
			stopWhenIdle();
		}

		/// <summary>Turns the view up (positive) or down by LookStepDegrees a step.</summary>
		public void moveUpOrDownI(double direction)
		{
			lookStep = direction * LookStepDegrees;
			start();
		}

		public void cancelMoveUpOrDown()
		{
			lookStep = 0;
			stopWhenIdle();
		}

		/// <summary>Raises (positive) or lowers the camera by VerticalStep a step.</summary>
		public void moveVerticallyI(double direction)
		{
			verticalStep = direction * VerticalStep;
			start();
		}

		public void cancelMoveVertically()
		{
			verticalStep = 0;
			stopWhenIdle();
		}

		/// <summary>The first step goes at once, so a click moves one step; the render loop shows it.</summary>
		private void start()
		{
			step();
			moveTimer.Start();
		}

		private void stopWhenIdle()
		{
			if (forwardStep == 0 && sidewaysStep == 0 && lookStep == 0 && verticalStep == 0) moveTimer.Stop();
		}

		private void step()
		{
			Camera camera = world.camera;
			if (forwardStep != 0) CameraMoves.moveForward(camera, forwardStep);
			if (sidewaysStep != 0 && world.radialLocked) CameraMoves.orbit(camera, sidewaysStep, world.radialFactor);
			else if (sidewaysStep != 0) CameraMoves.moveSideways(camera, sidewaysStep);
			if (lookStep != 0) CameraMoves.look(camera, lookStep);
			if (verticalStep != 0) CameraMoves.moveVertically(camera, verticalStep);
		}

		public void RepositionPointerX(double value, double screenX, double screenY)
		{
			reposition(0, value, screenX, screenY);
		}

		public void RepositionPointerY(double value, double screenX, double screenY)
		{
			reposition(1, value, screenX, screenY);
		}

		public void RepositionPointerZ(double value, double screenX, double screenY)
		{
			reposition(2, value, screenX, screenY);
		}

		/// <summary>
		/// Sets one shown coordinate of the drawing pointer to value. Then, when the pointer is in
		/// view, the mouse is moved onto it (the canvas's top left is at screenX, screenY), so
		/// that a click draws there and the next mouse hand-over does not take it away.
		/// </summary>
		private void reposition(int coordinate, double value, double screenX, double screenY)
		{
			Vector3 p = world.drawing_pointer.position;
			p.copy(ViewMath.reposition(p, world.Axis_master.position, world.height_curr, coordinate, value));
			world.DrawingPointerMoved();
			world.camera.updateMatrixWorld(true);
			double[] pixel = ViewMath.toPixel(world.camera, p, renderer._width, renderer._height);
			if (pixel != null && pixel[0] > 0 && pixel[0] < renderer._width && pixel[1] > 0 && pixel[1] < renderer._height)
			{
				reconcile = 1;
				System.Windows.Forms.Cursor.Position = new System.Drawing.Point((int)Math.Round(screenX + pixel[0]), (int)Math.Round(screenY + pixel[1]));
			}
		}

		/// <summary>Takes a pending reset (ResetPointerPos) of the drawing pointer.</summary>
		internal void resetPointer()
		{
			ResetPointerPos = false;
			Vector3 shown = new Vector3(position_ptnX, position_ptnY, position_ptnZ);
			world.drawing_pointer.position.copy(ViewMath.shownToWorld(shown, world.Axis_master.position, world.height_curr));
			world.DrawingPointerMoved();
		}

		/// <summary>
		/// Takes a mouse hand-over: the drawing pointer goes under canvas pixel (x, y), depthSteps
		/// wheel steps deeper (ViewMath.placePointer). While reconciling a typed position, a
		/// hand-over at the pointer's own pixel keeps it, or only changes its depth.
		/// </summary>
		internal void followMouse(double x, double y, double depthSteps)
		{
			Vector3 p = world.drawing_pointer.position;
			double[] pixel = reconcile > 0 ? ViewMath.toPixel(world.camera, p, renderer._width, renderer._height) : null;
			if (pixel != null && Math.Abs(pixel[0] - x) <= 1 && Math.Abs(pixel[1] - y) <= 1)
			{
				if (depthSteps == 0) return;
				x = pixel[0];
				y = pixel[1];
			}
			else reconcile = 0;
			p.copy(ViewMath.placePointer(world.camera, p, x, y, renderer._width, renderer._height, depthSteps));
			world.DrawingPointerMoved();
		}
	}
}
