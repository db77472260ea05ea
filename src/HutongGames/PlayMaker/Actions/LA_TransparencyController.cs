/*
 * Fades the alpha of the materials under a chosen root, either at once or over time along an
 * easing curve. OnEnter gathers renderers into _cachedMaterials unless a saved list is reused;
 * gathering switches each material to the alpha shader. It then either sets the target alpha and
 * finishes, or arms a timed run. OnUpdate advances the run each frame through UpdateEase and ends
 * it with CompleteEase once the fraction reaches 1. OnExit can put back the saved colors and
 * shaders.
 */
using System;
using System.Collections.Generic;
using AlvevanLA.Easing;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BabyWizard")]
	[Tooltip ("Изменение прозрачности группы объектов.")]
	public class LA_TransparencyController : FsmStateAction
	{
		[RequiredField]
		[Tooltip ("Родитель группы объектов.")]
		public FsmOwnerDefault parentObj;
		[Tooltip ("Включать ли родительский объект в рассматриваемую группу объектов.")]
		public FsmBool includeParent = true;
		[Tooltip ("Включать ли дочерние объекты в рассматриваемую группу объектов.")]
		public FsmBool includeChildren = true;
		[UIHint(UIHint.FsmFloat)]
		[Tooltip ("Итоговый процент alpha (желаемая степень прозрачности).")]
		public FsmFloat targetAlpha = 1;
		[Tooltip ("Мгновенное изменение прозрачности.")]
		[UIHint(UIHint.FsmBool)]
		public FsmBool immediateChanging = true;
		[UIHint(UIHint.FsmFloat)]
		[Tooltip ("Если в качестве скорости изменения 'immediateChanging' выбрано изменение во времени, задаем соответствующий период.")]
		public FsmFloat time = 1;
		[Tooltip ("Восстанавливаем ли исходные настройки текстур при выходе из состояния.")]
		public FsmBool resetOnExit = false;
		[Tooltip("Опция может быть полезна при частом входе в состояние, чтобы каждый раз не искать материалы и учитывать текущие настройки прозрачности.")]
		public FsmBool useSavedMaterials = false;
		/// <summary>
		/// Cleared only after a gather that found at least one material, so a failed gather is
		/// retried on the next entry even when useSavedMaterials is on.
		/// </summary>
		private bool _firstRun = true;

		/// <summary>
		/// One entry per renderer that has a material; OnEnter stops early when this is null or
		/// empty.
		/// </summary>
		private List<ObjectMaterialData> _cachedMaterials;
		/// <summary>
		/// The alpha the easing starts from; OnEnter reads it from the first cached material's
		/// saved color before a timed run.
		/// </summary>
		private float _startA = 1f;
		private Easing.EasingFunction _easingFunction;
		private float _timeCounter;
		private bool _isRunning;
		private float _percentage;
		private float _easeValue;

		/// <summary>
		/// Read only when easeTypeByIndex is set; OnEnter then casts it to EaseType and overwrites
		/// easeType.
		/// </summary>
		public FsmInt easeTypeIndex = 21;
		public EaseType easeType = EaseType.linear;
		public bool easeTypeByIndex;

		//collects all child renderers
		private void GetAllMaterials()
		{
			var root = Fsm.GetOwnerDefaultTarget(parentObj);
			// A missing root logs an error and finishes the action without building a new list.
			if (root == null)
			{
				Debug.LogError ("Missing 'gameObject' value in 'LA_TransparencyController' action at " + Time.time + " from " + Owner.name);
				Finish();
				return;
			}

			List<Renderer> renderers;
		    Renderer parentRenderer;

            // если выбрано включать родителя/детей в рассматриваемую группу объектов
		    if (includeParent.Value)
            {
                // если также выбрано включать и детей
		        if (includeChildren.Value)
		        {
                    // берем все рендеры визуального объекта (и у дочек тоже)
		            renderers = new List<Renderer>(root.GetComponentsInChildren<Renderer>(true)); 
                }
                else
                {
                    renderers = new List<Renderer>();
                    // если есть рендер у родителя
                    if (root.GetComponent<Renderer>() != null)
                    {
                        // то добавляем его
                        renderers.Add(root.GetComponent<Renderer>());
                    }
                }
            }
            // если не включать родителя в рассматриваемую группу
            // обработка ситуаций, когда у родителя есть рендер, но мы его не хотим трогать
            else
            {
                // берем все рендеры визуального объекта (и у дочек тоже)
                renderers = new List<Renderer>(root.GetComponentsInChildren<Renderer>(true)); 
                // берем то, что нужно пропустить, так как в остальной группе он будет
                parentRenderer = root.GetComponent<Renderer>();

                // GetComponentsInChildren includes the root itself, so its renderer is removed
                // here to fade only descendants.
                if (parentRenderer != null)
                {
                    renderers.Remove(parentRenderer);
                }
            }

            _cachedMaterials = new List<ObjectMaterialData>();
		    int materialsCount = 0;

            //materials count is needed to prevent error when we have 0 materials but renderers.Count != 0
			foreach (var rend in renderers)
            {
				if (rend.material != null)
                {
                    _cachedMaterials.Add(new ObjectMaterialData(rend));
                    materialsCount++; //can be equals to cachedMaterials.Count, but now it's safer to count this way
                }
            }

            // No usable material: finish now, and OnEnter sees the empty list and returns.
            if (_cachedMaterials.Count == 0)
            {
                Finish();
                return;
            }

            if (_firstRun) _firstRun = false;
        }

		private void ChangeMaterialsTransparency(float value)
		{
			foreach (var materialData in _cachedMaterials)
			{
				materialData.savedMaterial.color = new Color(materialData.savedColor.r,
					materialData.savedColor.g, materialData.savedColor.b, value);
			}
		}

		private void RestoreMaterialsTransparency()
		{
			foreach (var materialData in _cachedMaterials)
				materialData.Reset();
			_startA = 1f;
		}

		private void FinishChangingTransparency()
		{
			if(_isRunning)
			{
				_isRunning = false;
				_startA = _easeValue;
			}
			else
				_startA = targetAlpha.Value;

		}

		private void CalculateEase()
		{
			_easeValue = _easingFunction(_startA, targetAlpha.Value, _percentage);
		}

		private void ApplyEase()
		{
			ChangeMaterialsTransparency(_easeValue); 
		}

		private void UpdatePercentage()
		{
			// The fraction uses the counter before this frame's deltaTime is added. Example with
			// time 2 and deltaTime 0.5: successive frames apply fractions 0, 0, 0.25, 0.5 and
			// 0.75, then the next frame sees 1 and CompleteEase applies the target.
			_percentage = _timeCounter / time.Value;
			_timeCounter += Time.deltaTime;

		}

		private void UpdateEase()
		{
		    CalculateEase();

		    ApplyEase();

		    UpdatePercentage();
		}

		private void CompleteEase()
		{
			_percentage = 1;
			CalculateEase();
			ApplyEase();
			Finish();
		}

		public override void Reset()
		{
			parentObj = null;
			includeParent = true;
			includeChildren = true;
			targetAlpha = 1;
			immediateChanging = true;
			time = 1;
			resetOnExit = false;
			useSavedMaterials = false;
			_firstRun = true;

			_cachedMaterials = null;
			_startA = 1;
			_timeCounter = 0;
			_isRunning = false;
		}
		//when entering state - start changing
		public override void OnEnter()
		{
			if (_firstRun || (!useSavedMaterials.Value)) 
                GetAllMaterials();

			if (_cachedMaterials == null || _cachedMaterials.Count == 0)
				return;

			// Durations under 0.001, negative ones included, are applied at once, which keeps
			// UpdatePercentage from dividing by zero or a near-zero time.
			if (immediateChanging.Value || (time.Value<0.001)) 
            {
				ChangeMaterialsTransparency(targetAlpha.Value);
				Finish();
			}
			else
            {
                // ObjectMaterialData is a struct, so SaveColor inside a foreach would change only
                // a copy; ConvertAll collects the updated copies into a new list, so savedColor
                // holds each material's color at this entry.
                _cachedMaterials = _cachedMaterials.ConvertAll(materialData => { materialData.SaveColor(); return materialData; });

				_startA = _cachedMaterials[0].savedColor.a;

                if (easeTypeByIndex) easeType = (EaseType)easeTypeIndex.Value;
                _easingFunction = Easing.GetEasingFunction(easeType);

				_timeCounter = 0f;
				_percentage = 0;
				_isRunning = true;
			}
		}

		public override void OnUpdate()
		{
			if (_isRunning)
			{
				// CompleteEase forces the fraction to exactly 1 so the last applied value is the
				// target alpha.
				if(_percentage < 1)
				{
					UpdateEase();
				}
				else
				{
					CompleteEase();
					_isRunning = false;
				}
			}
		}

		//when exiting state - depends on settings it can stop changing or continue, exit or not immediately
		public override void OnExit()
		{
			if (_cachedMaterials == null)
				return;

			if (resetOnExit.Value)
			{
				RestoreMaterialsTransparency();
			}
			FinishChangingTransparency();
		}
	}
}
