using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	// сlass for moving dribs by the parabolic curve
	[ActionCategory("BOX_Transform")]
	public class Bubbles_DribMoveByCurve : FsmStateAction
	{
		//Start position for the flying object
		public FsmOwnerDefault gameObject;
		//End position for the flying object
		public FsmVector3 TargetPosition;
		//Gravity for the drib for calculating speed
		public FsmFloat Gravity;
		//Metod which is storing time of moving to use it in the another places(for example in the burample)
		public FsmFloat storeTime;
		//Detale Y for the middle of the parabol
		public FsmFloat deltaYVedro;
		//Event which is calling after finishing
		public FsmEvent FinishEvent;

		//returning GameObject by FSM OwnerDefult
		GameObject go;

		//parameters of the Start position
		float x1;
		/// <summary>
		/// x1,y1 is the start and x2,y2 the end; ym is the apex height, which the drop reaches at
		/// time t1.
		/// </summary>
		float x2;
		float y1;
		float y2;
		float ym;
		float a;
		float b;
		float c;
		//Y size between the start dribs position to its middle
		float h; 
		float dh;
		//Speed in the x positions
		float vx; 
		//Speed in the Y position from the start position to its middle
		float vy1;
		//Speed in the y position from the middle to the end position
		float vy2;
		//Time of all process
		float t;
		//Time of swap between speeds in yspare
		float t1; 
		float t2;
		//G for calculating speed
		float g;
		float z;
		float time;

		//При входе записываем конечную и начальную позицию для расчета скоростей
		public override void OnEnter()
		{
			//Получение game objec
			go = Fsm.GetOwnerDefaultTarget(gameObject);
			//Get drops target and start position
			Vector3 v1 = go.transform.position;
			Vector3 v2 = TargetPosition.Value;
			//Get position of the start position
			x1 = v1.x;
			x2 = v2.x;
			y1 = v1.y;
			y2 = v2.y;
			z = v1.z;
			//входные дынне scope в координатах
            ym = y2 + deltaYVedro.Value;
			// h is the rise to the apex and dh the fall from it. deltaYVedro must keep ym above
			// both ends, since Sqrt of a negative value gives NaN.
			h = ym - y1;
			dh = ym - y2;
			//Получение гравитации
			g = Gravity.Value;
			//Calculation of the speed at the premier and second part of the process
			vy1 = Mathf.Sqrt(h * (2 * g));
			// Launch speed sqrt(2gh) just reaches the apex, and sqrt(2g*dh) is the landing speed.
			// Gravity must be positive. Example: g=10, h=5, dh=20 gives vy1=10, vy2=20.
			vy2 = Mathf.Sqrt(dh * (2 * g));
			//Calculation of the time and its deviding to the two parts
			t1 = vy1 / g;
			t2 = vy2 / g;
			// In that example t1=1 and t2=2, so t=3. The single parabola in OnUpdate then passes
			// ym at t1 and y2 at t.
			t = t1 + t2;
			//speed of moving by x
			vx = (x2 - x1) / t;
			//Store time of the moving
			storeTime.Value = t;
			//Restart the timer for this flight
			time = 0;
		}

		//Каждый апдейт встанавление новых значений позиций
		public override void OnUpdate()
		{
			//Calusulate all time for the checking
			time += Time.deltaTime;
			//Change z position when time is more than t1 and set z from TargetPosition
			if(time > t1)
			{				
				// From the apex on, the drop uses the target's z.
				z = TargetPosition.Value.z;
			}
			//When time is more than t calulate position and set it to the end
			if (time > t)
			{
				// Snap to the exact target, because the last frame usually overshoots t.
				go.transform.position = TargetPosition.Value;
				if(FinishEvent != null)
				{
					Fsm.Event(FinishEvent);
				}
				//Finish this method
				Finish();
			}
			//Calculating x and Y positions
			else
			{
				//By formulae of moving by the x
				float x = x1 + vx * time;
				//By formulae of moving by the y
				float y = y1 + vy1 * time - (g*time*time)/2;
				//Set new position
				go.transform.position = new Vector3(x, y, z);
			}	
		}
	}
}
