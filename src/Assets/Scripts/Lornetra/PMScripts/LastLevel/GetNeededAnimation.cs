/*
 * Maps a character name held in a PlayMaker string variable to three animation names: one for
 * moving, one for a positive reaction and one for a negative reaction. It writes them into three
 * output string variables. On entering the state, OnEnter passes the name to GetAnimName, which
 * strips any "(Clone)" text and picks a case by exact, case-sensitive match. Each case hands its
 * three names to SetRightAnimParams, the only place the outputs are written. The action then
 * finishes at once, so the lookup runs once per state entry and other actions in the FSM read the
 * results afterwards.
 */
namespace Assets.Scripts.Lornetra.PMScripts.LastLevel
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// PlayMaker state action that does all its work synchronously on entry. It holds no state of
    /// its own beyond its four FSM variables, so each entry recomputes the outputs from the current
    /// characterName.
    /// </summary>
    public class GetNeededAnimation : FsmStateAction
	{
        /// <summary>
        /// Input: the character object's name, possibly with the suffix Unity gives instantiated
        /// copies. Its Value must not be null, because Replace is called on it directly.
        /// </summary>
        public FsmString characterName;
        /// <summary>
        /// Output: the move animation name. It is left unchanged when the character name matches no
        /// case.
        /// </summary>
        public FsmString moveAnim;
        /// <summary>
        /// Outputs for the positive and negative reaction animations. Like moveAnim, they keep
        /// whatever values they held before if no case matches.
        /// </summary>
        public FsmString positiveReactAnim;
        public FsmString negativeReactAnim;
		
		/// <summary>
		/// Runs the lookup and then calls Finish, so the state does not stay active waiting on this
		/// action.
		/// </summary>
		public override void OnEnter()
		{
		    // The lookup writes straight into the output fields and returns nothing, so the
		    // outputs are set before Finish is called.
		    this.GetAnimName(this.characterName.Value);
			Finish();
		}

        /// <summary>
        /// Chooses the animation triple for a character name. Matching compares the whole stripped
        /// name exactly, including case. For example, "KOSHKA(Clone)" becomes "KOSHKA" and selects
        /// Kot_HOD, posReactAnim and Kot_No, while "Koshka" matches nothing.
        /// </summary>
        private void GetAnimName(string name)
        {
            // Unity names instantiated copies after the prefab plus "(Clone)". Removing it lets a
            // prefab's name and its copy's name reach the same case. Replace removes every
            // occurrence anywhere in the string, not only a trailing one.
            var nameWithoutClone = name.Replace("(Clone)", string.Empty);
            // The switch has no default branch, so an unknown name writes nothing and all three
            // outputs stay as they were.
            switch (nameWithoutClone)
            {
                case "AKULA":
                    this.SetRightAnimParams("AKULA_FON", "AKULA_EST", "AKULA_NEDOVOLNA");
                    break;
                case "BABOCHKA":
                    this.SetRightAnimParams("FON", "EST", "NEDOVOLEN");
                    break;
                case "VERTOLYOT":
                    this.SetRightAnimParams("FON", "VERT_PIC", "NEDOVOLEN");
                    break;
                case "GRUZOVIK":
                    // Several cases pass the literal string "posReactAnim" as the positive
                    // reaction, so that exact text is what positiveReactAnim receives for those
                    // characters.
                    this.SetRightAnimParams("CIKL_Poezdki", "posReactAnim", "Gruzovik_No");
                    break;
                case "DINOZAVR":
                    this.SetRightAnimParams("DINO_Go", "posReactAnim", "DINO_No");
                    break;
                case "ENOT":
                    this.SetRightAnimParams("Enot_Pryg", "HEAD_PADOSTY", "HEAD_No");
                    break;
                case "EZZ":
                    this.SetRightAnimParams("EZZ_Pers_CIKL_Bega", "posReactAnim", "EZZ_No");
                    break;
                case "ZHUK":
                    // ZHUK, RAKETA, DOLPHIN and VAN write the literal text "moveAnim" as their
                    // move animation name.
                    this.SetRightAnimParams("moveAnim", "LADYBUG_PERS_Golova", "LADYBUG_PERS_No");
                    break;
                case "ZAYAC":
                    this.SetRightAnimParams("Krol_Pers_Prig", "Krol_Pers_HVOST", "Krol_No");
                    break;
                case "INDYK":
                    this.SetRightAnimParams("HEN_PERS_Go", "HEAD_GOLOVA", "HEN_PERS_Golova_Dvig");
                    break;
                case "YOG":
                    this.SetRightAnimParams("YOG_Go", "YOG_Yes", "YOG_No");
                    break;
                case "KOSHKA":
                    this.SetRightAnimParams("Kot_HOD", "posReactAnim", "Kot_No");
                    break;
                case "LYAGUSHKA":
                    this.SetRightAnimParams("Lyaguha_Pryg", "Lyaguha_Head_KVA", "Lyaguha_Head_No");
                    break;
                case "MASHINKA":
                    this.SetRightAnimParams("MASH_PIC", "posReactAnim", "Mashinka_No");
                    break;
                case "NOSOROG":
                    this.SetRightAnimParams("NOSOROG_BEG", "posReactAnim", "NOSOROG_No");
                    break;
                case "OVECHKA":
                    this.SetRightAnimParams("Ovechka_Beg", "posReactAnim", "Ovechka_No");
                    break;
                case "PAROVOZ":
                    this.SetRightAnimParams("PAROVOZ_CIKL", "posReactAnim", "PAROVOZ_No");
                    break;
                case "RAKETA":
                    this.SetRightAnimParams("moveAnim", "RAKETA_Yes", "RAKETA_No");
                    break;
                case "SVINKA":
                    this.SetRightAnimParams("Svinka_HOD", "Svinka_PLYUH", "Svinka_XRYU");
                    break;
                case "TUCHKA":
                    this.SetRightAnimParams("TUCHKA_Pers_DOZHDIT", "TUCHKA_Pers_Yes", "TUCHKA_Pers_No");
                    break;
                case "ULITKA":
                    this.SetRightAnimParams("Ulitka_Pers_Cikl_Polzanija", "Ulitka_Pers_Golova", "Ulitka_Pers_No");
                    break;
                case "FILIN":
                    this.SetRightAnimParams("SOVA_flight", "HEAD_SOVA_hoot", "SOVA_scares");
                    break;
                case "HOMYAK":
                    this.SetRightAnimParams("Ham_P_Probezhka", "Ham_P_Skachet_Cikl", "Ham_H_Glaza_Udivlenie");
                    break;
                case "CVETOK":
                    this.SetRightAnimParams("Cvetok_Pers", "Cvetok_Pers_Yes", "Cvetok_Pers_No");
                    break;
                case "CHEREPAHA":
                    this.SetRightAnimParams("Cherepaha_Pers_Beg", "posReactAnim", "Cherepaha_Head_No");
                    break;
                case "SHMEL":
                    // SHMEL and QUEENBEE pass identical triples, so both characters get the same
                    // three animation names.
                    this.SetRightAnimParams("Pchela_Cikl_Polet", "Pchela_Pers_Yes", "Pchela_Pers_No");
                    break;
                case "SHCHENOK":
                    this.SetRightAnimParams("DOG_Beg", "posReactAnim", "DOG_sniffing1");
                    break;
                case "PODJOMNIY_KRAN":
                    this.SetRightAnimParams("KRAN_Edet", "KRAN_Yes", "KRAN_No");
                    break;
                case "MYSHKA":
                    this.SetRightAnimParams("MISH_Pers_Hvost", "MISH_Pers_Golova", "MISH_Pers_No");
                    break;
                case "LOSS":
                    this.SetRightAnimParams("Los_Beg", "posReactAnim", "LOSS_No");
                    break;
                case "EXCAVATOR":
                    this.SetRightAnimParams("CIKL_Drozhit_1", "posReactAnim", "EXAVATOR_No");
                    break;
                case "YULA":
                    this.SetRightAnimParams("YULA_PERS_PLAY", "YULA_PERS_START", "YULA_PERS_No");
                    break;
                case "YAHTA":
                    this.SetRightAnimParams("KORABLIK_PERS_GO", "KORABLIK_PERS_START", "KORABLIK_PERS_No");
                    break;
                case "AIRPLANE":
                    // AIRPLANE, BIRD, BULL, FOX and CHICKEN all pass Pers_Hod, Pers_Yes and
                    // Pers_No, so the outputs alone do not tell these characters apart.
                    this.SetRightAnimParams("Pers_Hod", "Pers_Yes", "Pers_No");
                    break;
                case "GIRAFFE":
                    this.SetRightAnimParams("GIRAFFE_Hod", "GIRAFFE_YES", "GIRAFFE_NO");
                    break;
                case "INDEEC":
                    this.SetRightAnimParams("INDEEC_HOD", "INDEEC_YES", "INDEEC_NO");
                    break;
                case "JELLYFISH":
                    this.SetRightAnimParams("KOLOKOLCHIK", "JELLYFISH_YES", "JELLYFISH_NO");
                    break;
                case "QUEENBEE":
                    this.SetRightAnimParams("Pchela_Cikl_Polet", "Pchela_Pers_Yes", "Pchela_Pers_No");
                    break;
                case "WHALE":
                    this.SetRightAnimParams("WHALE_HOD", "WHALE_SALTO", "WHALE_NO");
                    break;
                case "XRAYFISH":
                    this.SetRightAnimParams("XR-FISH_HOD", "XR-FISH_YES", "XR-FISH_NO");
                    break;
                case "BIRD":
                    this.SetRightAnimParams("Pers_Hod", "Pers_Yes", "Pers_No");
                    break;
                case "BULL":
                    this.SetRightAnimParams("Pers_Hod", "Pers_Yes", "Pers_No");
                    break;
                case "CLOWN":
                    this.SetRightAnimParams("CLOWN_Hod", "CLOWN_Podprig_FINISH", "CLOWN_NO");
                    break;
                case "ELEPHANT":
                    // ELEPHANT shares only the two reaction names with the Pers_ group; its move
                    // name differs.
                    this.SetRightAnimParams("BEG_CIKL", "Pers_Yes", "Pers_No");
                    break;
                case "JAGUAR":
                    // JAGUAR, BEAR, ZEBRA and COW pass both reaction names as the literals
                    // "posReactAnim" and "negativeReactAnim".
                    this.SetRightAnimParams("JAGUAR_HOD", "posReactAnim", "negativeReactAnim");
                    break;
                case "OSTRICH":
                    this.SetRightAnimParams("OSTRICH_HOD", "OSTRICH_Head", "OSTRICH_NO");
                    break;
                case "PARROT":
                    this.SetRightAnimParams("PARROT_PERS_POLET", "PARROT_YES", "PARROT_NO");
                    break;
                case "SUN":
                    this.SetRightAnimParams("SUN_HOD", "SUN_Pers_SHINE", "SUN_NO");
                    break;
                case "DOLPHIN":
                    this.SetRightAnimParams("moveAnim", "DOLFIN_YES", "DOLFIN_NO");
                    break;
                case "DUCK":
                    this.SetRightAnimParams("DUCK_IN_CIKL", "DUCK_TOP", "DUCK_NO");
                    break;
                case "FOX":
                    this.SetRightAnimParams("Pers_Hod", "Pers_Yes", "Pers_No");
                    break;
                case "KOALA":
                    this.SetRightAnimParams("KOALA_HOD", "posReactAnim", "KOALA_NO");
                    break;
                case "LION":
                    this.SetRightAnimParams("LION_HOD", "LION_YES", "LION_NO");
                    break;
                case "UNICORN":
                    this.SetRightAnimParams("UNICORN_HOD", "Head", "UNICORN_NO");
                    break;
                case "CHICKEN":
                    this.SetRightAnimParams("Pers_Hod", "Pers_Yes", "Pers_No");
                    break;
                case "IGUANA":
                    this.SetRightAnimParams("Iguana_2", "Iguana_4", "Iguana_No");
                    break;
                case "WINDSURF":
                    this.SetRightAnimParams("WINDSURF_HOD", "WINDSURF_YES", "WINDSURF_NO");
                    break;
                case "WAGON":
                    this.SetRightAnimParams("VAGON_KACHANIE", "WAGON_YES", "WAGON_NO");
                    break;
                case "HEN":
                    this.SetRightAnimParams("HEN_HOD", "posReactAnim", "HEN_NO");
                    break;
                case "NINEPINS":
                    this.SetRightAnimParams("NINEPINS_HOD", "NINEPINS_YES", "NINEPINS_NO");
                    break;
                case "IRON":
                    this.SetRightAnimParams("IRON_HOD", "posReactAnim", "IRON_NO");
                    break;
                case "XYLOPHONE":
                    this.SetRightAnimParams("XYLOPHONE_HOD", "XYLOPHONE_YES", "XYLOPHONE_NO");
                    break;
                case "BEAR":
                    this.SetRightAnimParams("Bear_HOD", "posReactAnim", "negativeReactAnim");
                    break;
                case "CHEESE":
                    this.SetRightAnimParams("CHEESE_HOD", "CHEESE_YES", "SIR");
                    break;
                case "NEST":
                    this.SetRightAnimParams("NEST_HOD", "NEST_YES", "NEST_NO");
                    break;
                case "UFO":
                    this.SetRightAnimParams("UFO_HOD", "UFO_YES", "UFO_NO");
                    break;
                case "VAN":
                    this.SetRightAnimParams("moveAnim", "VAN_YES", "VAN_NO");
                    break;
                case "ZEBRA":
                    this.SetRightAnimParams("Zebra_HOD", "posReactAnim", "negativeReactAnim");
                    break;
                case "APPLE":
                    this.SetRightAnimParams("Yabloko_HOD", "Yabloko_2", "Yabloko_NO");
                    break;
                case "COW":
                    this.SetRightAnimParams("COW_HOD", "posReactAnim", "negativeReactAnim");
                    break;
}
        }

        /// <summary>
        /// Writes the three outputs together, so every matched case replaces all three at once. No
        /// output is left over from a previous character while the others change.
        /// </summary>
        private void SetRightAnimParams(string moveAnimation, string positiveReaction, string negativeReaction)
        {
            this.moveAnim.Value = moveAnimation;
            this.positiveReactAnim.Value = positiveReaction;
            this.negativeReactAnim.Value = negativeReaction;
        }
    }
}
