/*
 * PlayMaker action that recolours textured renderers under the owner with a material built from a
 * named shader, then, while isChangeAlpha is set, redoes this every frame so the colour swings
 * between two values. OnEnter seeds the two colours, reads the first nearby renderer's colour into
 * secondaryColor, builds the template material and runs one pass. MakeObjSiluette walks the
 * hierarchy and hands each textured renderer to CreateSiluette, which swaps in a fresh copy of the
 * template and sets the blended colour. _currentColor, _neededColor and time carry the fade
 * between calls, and OnEnter doesn't reset time.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Assets.Scripts.Lornetra
{
    public class SetUpBacklight : FsmStateAction
    {
        public FsmOwnerDefault owner;
        public FsmString shaderName;
        public FsmColor primaryColor;
        public FsmColor secondaryColor;
        public FsmColor mainOutlineColor;
        public FsmVector3 oldScale;

        /// <summary>
        /// Divisor for the fade step: at 20 with deltaTime 0.02, time grows by 0.001 per
        /// CreateSiluette call, so a single renderer takes 1000 frames to go from 0 to 1.
        /// </summary>
        public FsmFloat durationCoof = 20f;

        public FsmBool isChangeAlpha;

        private GameObject _currentGo;
        private Material _basicMat;
        private Material _goMaterial;

        /// <summary>
        /// Ends of the fade, swapped each time time reaches 1, so the colour runs back and forth.
        /// </summary>
        private Color _currentColor;
        private Color _neededColor;

        /// <summary>
        /// Fade position shared by every renderer and advanced once per CreateSiluette call rather
        /// than once per frame, so N renderers make the fade N times faster.
        /// </summary>
        private float time;

        private bool _isAlphaEquelsNull;

        public override void OnEnter()
        {
            _currentGo = Fsm.GetOwnerDefaultTarget(owner);
            
            _currentColor = primaryColor.Value;
            // Copied before the search below, so _neededColor keeps the secondaryColor value from
            // before this entry.
            _neededColor = secondaryColor.Value;

            // Only direct children and their children are searched. The first renderer found ends the
            // search, and its colour replaces secondaryColor.
            foreach (Transform child in _currentGo.transform)
            {
                var isOldColorChanged = CheckOldColor(child.transform);
                if (isOldColorChanged)
                {
                    break;
                }

                foreach (Transform childChild in child)
                {
                    isOldColorChanged = CheckOldColor(childChild.transform);
                    if (isOldColorChanged)
                    {
                        break;
                    }
                }
                // The inner break only leaves the grandchild loop, and this check also leaves the
                // outer one.
                if (isOldColorChanged)
                {
                    break;
                }
            }

            var shader = Shader.Find(shaderName.Value);

            // Template only: CreateSiluette copies it for each renderer, so renderers don't share
            // one instance.
            _basicMat = new Material(shader);
            _basicMat.SetColor("_ColorR", primaryColor.Value);
            _basicMat.SetColor("_ColorB", primaryColor.Value);
            
            MakeObjSiluette(_currentGo.transform);

            // Without isChangeAlpha the single pass above is all there is; with it, OnUpdate
            // repeats the pass every frame.
            if (!isChangeAlpha.Value)
            {
                Finish();
            }
        }
         
        public override void OnUpdate()
        {
            MakeObjSiluette(_currentGo.transform);
        }

        private void CreateSiluette(GameObject gameObject)
        {
            // These objects are hidden by zero scale instead of being recoloured, and
            // MakeObjSiluette still visits their children.
            if (gameObject.name.Contains("PUPIL_") || gameObject.name.Contains("ORBIT_"))
            {
                gameObject.transform.localScale = Vector3.zero;
                return;
            }
            
            var child = gameObject;
            
            // Texture and alpha map are read from the shared material before the swap, so the new
            // material can keep them.
            var texture = child.GetComponent<Renderer>().sharedMaterial.mainTexture;
            var alpha = child.GetComponent<Renderer>().sharedMaterial.GetTexture("_AlphaMap");

            var basicMat = new Material(_basicMat);
            basicMat.SetFloat("_TexInfluence", 0f);

            // The renderer's own instance being replaced is released, so each frame leaves none behind.
            Object.Destroy(child.GetComponent<Renderer>().material);
            child.GetComponent<Renderer>().material = basicMat;
            child.GetComponent<Renderer>().material.mainTexture = texture;
            child.GetComponent<Renderer>().material.SetTexture("_AlphaMap", alpha);
            child.GetComponent<Renderer>().material.color = primaryColor.Value;
            _goMaterial = child.GetComponent<Renderer>().material;
        
            Renderer goRenderer = child.GetComponent<Renderer>(); 
            // Color.Lerp clamps time to 0..1, so the call that reaches or passes 1 shows
            // _neededColor exactly.
            goRenderer.material.color = Color.Lerp(_currentColor, _neededColor, time);
            
            if (time < 1)
            {
                time += Time.deltaTime / durationCoof.Value;
            }
            else
            {
                // Swap the ends and restart, so primary-to-secondary is followed by
                // secondary-to-primary.
                var copy = _currentColor;

                _currentColor = _neededColor;
                _neededColor = copy;
                time = 0;
            }
        }
        
        private void MakeObjSiluette(Transform parent)
        {
            // Each node is handled before its children, depth first.
            if (parent.GetComponent<Renderer>() != null &&
                parent.GetComponent<Renderer>().material != null &&
                parent.GetComponent<Renderer>().material.mainTexture != null)
            {
                CreateSiluette(parent.gameObject);
            }

            foreach (Transform child in parent)
            {
                MakeObjSiluette(child);
            }
        }

        /// <summary>
        /// Stores the found material in _goMaterial and copies its colour into the FSM variable
        /// secondaryColor, and returns false for objects without a renderer.
        /// </summary>
        private bool CheckOldColor(Transform child) 
        {
            if (child.GetComponent<Renderer>() != null && child.GetComponent<Renderer>().material != null)
            {
                _goMaterial = child.GetComponent<Renderer>().material;
                secondaryColor.Value = _goMaterial.color;
                return true;
            }
            
            return false;
        }
    }
}
