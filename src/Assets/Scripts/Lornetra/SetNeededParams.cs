/*
 * Swaps the placeholder object in currentCharacter for a new instance of the needed character's
 * prefab and computes where to center it. The index in neededCharacterInt is mapped through
 * Alphabets to a name, and that one name selects the scale from CharacterScaleDictionary, the
 * prefab path under Resources, and the placement branch in GetCenterPos. Child parts whose names
 * contain "Pers" or "PERS" are moved from the old object into the new one, the old object is
 * destroyed, and currentCharacter and centerPosition are rewritten so later states see the
 * replacement.
 */
using HutongGames.PlayMaker;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Lornetra
{
	[ActionCategoryAttribute("Lornetra_LastLevel")]
	public class SetNeededParams : FsmStateAction
	{
		public FsmInt neededCharacterInt;
		public FsmGameObject currentCharacter;
		public FsmVector3 centerPosition;

		/// <summary>
		/// Index-to-character map for the current language, fetched again on every entry;
		/// neededCharacterInt must be one of its keys or the SortedDictionary indexer throws
		/// KeyNotFoundException.
		/// </summary>
		private SortedDictionary<int, string> _characterIndexes;

		/// <summary>
		/// Depth used for every center position GetCenterPos returns.
		/// </summary>
		private const float zPos = -6000;

		/// <summary>
		/// Local scale per character name; a negative x mirrors the character horizontally and z
		/// stays 1. Keys must match the names GetRightNameOfCharacter returns, and the same names
		/// build the prefab path.
		/// </summary>
		private readonly SortedDictionary<string, Vector3> CharacterScaleDictionary = new SortedDictionary<string, Vector3>
		{
			{ "AKULA", new Vector3(0.4f, 0.4f, 1f) },
			{ "BABOCHKA", new Vector3(0.25f, 0.25f, 1f) },
			{ "VERTOLYOT", new Vector3(0.3f, 0.3f, 1f) },
            { "GRUZOVIK", new Vector3(0.3f, 0.3f, 1f) },
			{ "DINOZAVR", new Vector3(-0.3f, 0.3f, 1f) },
			{ "ENOT", new Vector3(0.7f, 0.7f, 1f) },
			{ "EZZ", new Vector3(0.3f, 0.3f, 1f) },
			{ "ZHUK", new Vector3(0.4f, 0.4f, 1f) },
			{ "ZAYAC", new Vector3(0.35f, 0.35f, 1f) },
			{ "INDYK", new Vector3(0.5f, 0.5f, 1f) },
			{ "YOG", new Vector3(0.4f, 0.4f, 1f) },
			{ "KOSHKA", new Vector3(0.4f, 0.4f, 1f) },
			{ "LYAGUSHKA", new Vector3(0.3f, 0.3f, 1f) },
            { "MASHINKA", new Vector3(0.27f, 0.27f, 1f) },
			{ "NOSOROG", new Vector3(-0.4f, 0.4f, 1f) },
			{ "OVECHKA", new Vector3(-0.25f, 0.25f, 1f) },
            { "PAROVOZ", new Vector3(-0.3f, 0.3f, 1f) },
			{ "RAKETA", new Vector3(0.25f, 0.25f, 1f) },
            { "SVINKA", new Vector3(-0.3f, 0.3f, 1f) },
			{ "TUCHKA", new Vector3(0.4f, 0.4f, 1f) },
			{ "ULITKA", new Vector3(0.3f, 0.3f, 1f) },
			{ "FILIN", new Vector3(0.65f, 0.65f, 1f) },
			{ "HOMYAK", new Vector3(1.1f, 1.1f, 1f) },
			{ "CVETOK", new Vector3(0.2f, 0.2f, 1f) },
            { "CHEREPAHA", new Vector3(0.35f, 0.35f, 1f) },
			{ "SHMEL", new Vector3(0.4f, 0.4f, 1f) },
			{ "SHCHENOK", new Vector3(1f, 1f, 1f) },
			{ "PODJOMNIY_KRAN", new Vector3(0.35f, 0.35f, 1f) },
			{ "MYSHKA", new Vector3(0.35f, 0.35f, 1f) },
			{ "LOSS", new Vector3(0.7f, 0.7f, 1f) },
			{ "EXCAVATOR", new Vector3(0.3f, 0.3f, 1f) },
			{ "YULA", new Vector3(0.6f, 0.6f, 1f) },
			{ "YAHTA", new Vector3(0.8f, 0.8f, 1f) },
			{ "AIRPLANE", new Vector3(-0.45f, 0.45f, 1f) },
            { "GIRAFFE", new Vector3(0.4f, 0.4f, 1f) },
            { "HEN", new Vector3(0.5f, 0.5f, 1f) },
            { "INDEEC", new Vector3(0.5f, 0.5f, 1f) },
            { "NEST", new Vector3(0.5f, 0.5f, 1f) },
            { "QUEENBEE", new Vector3(0.5f, 0.5f, 1f) },
			{ "WHALE", new Vector3(0.5f, 0.5f, 1f) },
			{ "UFO", new Vector3(0.5f, 0.5f, 1f) },
            { "VAN", new Vector3(0.5f, 0.5f, 1f) },
			{ "XRAYFISH", new Vector3(0.5f, 0.5f, 1f) },
			{ "ZEBRA", new Vector3(0.5f, 0.5f, 1f) },
			{ "BIRD", new Vector3(-0.7f, 0.7f, 1f) },
            { "ELEPHANT", new Vector3(0.5f, 0.5f, 1f) },
			{ "JAGUAR", new Vector3(0.6f, 0.6f, 1f) },
			{ "SUN", new Vector3(0.5f, 0.5f, 1f) },
            { "DUCK", new Vector3(0.5f, 0.5f, 1f) },
			{ "KOALA", new Vector3(0.5f, 0.5f, 1f) },
			{ "LION", new Vector3(0.5f, 0.5f, 1f) },
			{ "IRON", new Vector3(-0.5f, 0.5f, 1f) },
			{ "BEAR", new Vector3(0.5f, 0.5f, 1f) },
			{ "JELLYFISH", new Vector3(0.5f, 0.5f, 1f) },
			{ "APPLE", new Vector3(0.4f, 0.4f, 1f) },
            { "COW", new Vector3(0.5f, 0.5f, 1f) },
			{ "PARROT", new Vector3(0.5f, 0.5f, 1f) },
			{ "FOX", new Vector3(0.5f, 0.5f, 1f) },
			{ "DOLPHIN", new Vector3(0.5f, 0.5f, 1f) },
			{ "XYLOPHONE", new Vector3(-0.3f, 0.3f, 1f) },
			{ "OSTRICH", new Vector3(0.5f, 0.5f, 1f) },
			{ "CLOWN", new Vector3(0.5f, 0.5f, 1f) },
            { "BULL", new Vector3(0.45f, 0.45f, 1f) },
			{ "WAGON", new Vector3(0.5f, 0.5f, 1f) },
			{ "UNICORN", new Vector3(0.5f, 0.5f, 1f) },
			{ "WINDSURF", new Vector3(0.4f, 0.4f, 1f) },
			{ "NINEPINS", new Vector3(0.5f, 0.5f, 1f) },
            { "CHICKEN", new Vector3(0.5f, 0.5f, 1f) },
			{ "CHEESE", new Vector3(0.4f, 0.4f, 1f) },
            { "IGUANA", new Vector3(-0.5f, 0.5f, 1f) }
        };

		public override void OnEnter()
		{
            InitializeCharacterParams();
			Finish();
		}

		private void InitializeCharacterParams()
		{
            _characterIndexes = Alphabets.instance.GetCharactersByCurrentLanguage();
            string neededName = Alphabets.instance.GetRightNameOfCharacter(_characterIndexes[neededCharacterInt.Value]);

            Vector3 currentScaleValue = Vector3.zero;
            // FirstOrDefault scans the pairs one by one; a name missing from the table yields the
            // default pair, whose Value is Vector3.zero, so the character is scaled to nothing.
            currentScaleValue = CharacterScaleDictionary.FirstOrDefault(x => x.Key == neededName).Value;
            // Scale is set on the placeholder before its parts are moved, and set again on the new
            // root below.
            currentCharacter.Value.transform.localScale = currentScaleValue;

            // The prefab is looked up by the same name; if no prefab exists there, the as cast
            // yields null.
            GameObject tempCharacter = Resources.Load("PREFABS/MiniGames/SwimCatchGame/CharactersPart/" + neededName) as GameObject;
            // The new instance starts at the world origin with no rotation; its parts and scale
            // are set below.
            GameObject finalCharacter = Object.Instantiate(tempCharacter, Vector3.zero, Quaternion.identity);

            // ToList takes a snapshot because SetParent removes children from the collection being
            // enumerated.
            foreach (Transform part in currentCharacter.Value.transform.Cast<Transform>().ToList())
            {
                if (part.name.Contains("Pers") || part.name.Contains("PERS"))
                {
                    // SetParent keeps the world position by default; the local scale is then reset
                    // to one so each part takes its scale from the new root.
                    part.SetParent(finalCharacter.transform);
                    part.transform.localScale = Vector3.one;
                    // Each moved part loses its PlayMakerFSM component at once, so only the new
                    // root carries the character.
                    PlayMakerFSM fsmComponent = part.GetComponent<PlayMakerFSM>();
                    if (fsmComponent != null)
                    {
                        Object.DestroyImmediate(fsmComponent, true);
                    }
                }
            }

            // Destroy takes effect at the end of the frame, removing the placeholder and every
            // child that was not moved.
            Object.Destroy(currentCharacter.Value);
            // From here on the FSM variable refers to the new instance for all later states.
            currentCharacter.Value = finalCharacter;
            currentCharacter.Value.transform.localScale = currentScaleValue;
            // Must run after the swap, because GetCenterPos reads the new object's name.
            centerPosition.Value = GetCenterPos();
        }

        /// <summary>
        /// Picks the center from the character name in one of three ways. MASHINKA and IGUANA go on
        /// the left at x = -width - tempValue, with an offset that grows when the half-width
        /// exceeds 1024: height 768 and aspect 1.5 give width 1152, so MASHINKA lands at x = -802.
        /// The listed bottom group sits at x 0, y = -height - tempValue, so height 768 with -450
        /// gives y = -318. Any other name is placed left of center at x = -width + 1.5 × extents.x,
        /// y 0.
        /// </summary>
        private Vector3 GetCenterPos()
        {
            Vector3 finalCenterPosition = Vector3.zero;
            float height = Camera.main.orthographicSize;
            float width = height * Camera.main.aspect;
            float tempValue = 0;

            var tempCharacter = currentCharacter.Value;
            // Instantiate appends "(Clone)" to the name, which is stripped so the switch cases can
            // match.
            string tempValueName = tempCharacter.name.Replace("(Clone)", string.Empty);

            switch (tempValueName)
            {
                case "MASHINKA":
                    tempValue = width > 1024 ? -350 : -200;
                    finalCenterPosition = new Vector3(-width - tempValue, 0, zPos);
                    break;
                case "IGUANA":
                    tempValue = width > 1024 ? -500 : -350;
                    finalCenterPosition = new Vector3(-width - tempValue, 0, zPos);
                    break;
                case "BABOCHKA":
                    tempValue = -450f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "YOG":
                    tempValue = -350f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "CVETOK":
                    tempValue = -450f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "YULA":
                    tempValue = -450f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "LYAGUSHKA":
                    tempValue = -450f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "ZAYAC":
                    tempValue = -450f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "ZHUK":
                    tempValue = -450f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "ENOT":
                    tempValue = -450f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "RAKETA":
                    tempValue = -450f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "TUCHKA":
                    tempValue = -300f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "FILIN":
                    tempValue = -400f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "BEAR":
                    tempValue = -400f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "NEST":
                    tempValue = -400f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "UFO":
                    tempValue = -400f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "CHEESE":
                    tempValue = -400f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "APPLE":
                    tempValue = -400f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "NINEPINS":
                    tempValue = -400f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "JELLYFISH":
                    tempValue = -400f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "CLOWN":
                    tempValue = -400f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "KOALA":
                    tempValue = -400f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "SUN":
                    tempValue = -400f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                case "INDEEC":
                    tempValue = -400f;
                    finalCenterPosition = new Vector3(0, -height - tempValue, zPos);
                    break;
                default:
                    // Width 1152 and bounds extents.x 200 put the character at x = -852.
                    Bounds bounds = GetBoundsSize.Instance.GetBounds(currentCharacter.Value.transform);

                    finalCenterPosition = new Vector3(-width + bounds.extents.x * 1.5f, 0, zPos);
                    break;
            }

            return finalCenterPosition;
        }
	}
}
