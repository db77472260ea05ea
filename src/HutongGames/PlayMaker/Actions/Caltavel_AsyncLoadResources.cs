/*
 * Starts an asynchronous Resources load of path when the state is entered, then polls the request
 * each frame and, once done, sends finishEvent and finishes.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Асинхронная загрузка ресурсов
	/// </summary>
	[ActionCategory("Caltavel_UniAction")]
	public class Caltavel_AsyncLoadResources : FsmStateAction
	{
		public FsmString path;

		public FsmEvent finishEvent;

		private ResourceRequest request;

		public override void OnEnter()
		{
			request = Resources.LoadAsync(path.Value);
			
		}
		
		public override void OnUpdate()
		{
			
			if(request.isDone)
			{
				Fsm.Event(finishEvent);
				Finish();
			}
			
		}
	}
	
}
