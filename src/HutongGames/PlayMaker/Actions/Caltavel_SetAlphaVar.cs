/*
 * Sets the material alpha of each listed object's Renderer from one float, once or every frame.
 * Renderers are looked up only on entry, and null entries are skipped.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Caltavel_UniAction")]
	public class Caltavel_SetAlphaVar : FsmStateAction
	{
		public FsmGameObject[] objs;

		public FsmFloat alpha;

		public FsmBool everyFrame;

		private Renderer[] _renderer;

		public override void OnEnter()
		{
			_renderer = new Renderer[objs.Length];
			for (int i = 0; i < _renderer.Length; i++)
			{
				if (objs[i].Value != null)
				{
					_renderer[i] = objs[i].Value.GetComponent<Renderer>();
				}
			}
			SetAlpha();
			if (!everyFrame.Value)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			SetAlpha();
		}

		public void SetAlpha()
		{
			// The variable itself is clamped to 0..1 and written back, so 1.4 becomes 1.
			if (alpha.Value > 1f)
			{
				alpha.Value = 1f;
			}
			if (alpha.Value < 0f)
			{
				alpha.Value = 0f;
			}
			for (int i = 0; i < _renderer.Length; i++)
			{
				if (_renderer[i])
				{
					Color color = _renderer[i].material.color;
					color.a = alpha.Value;
					_renderer[i].material.color = color;
					// A renderer is hidden only at an alpha of exactly 0.
					_renderer[i].enabled = !(alpha.Value == 0f);
				}
			}
		}
	}
}
