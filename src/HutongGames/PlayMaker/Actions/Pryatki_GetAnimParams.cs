/*
 * Maps a character key in charName to two names through one fixed switch table: an animation name
 * written to storeAnim and a GameObject name written to storeGO. It then finishes in the same
 * frame. Each case calls SetStoreParams with the animation name first and the object name second.
 * Matching is exact and case-sensitive, so "Akula" matches nothing where "AKULA" does.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Selects the gameobject and animation names for a character and stores them for use by other actions.
	/// </summary>
	[ActionCategory("Pryatki")]
	public class Pryatki_GetAnimParams : FsmStateAction
	{
		/// <summary>
		/// This input key must equal one of the case labels character for character.
		/// </summary>
		public FsmString charName;
		/// <summary>
		/// This output holds the animation name chosen for the key; PARROT stores an empty string
		/// here.
		/// </summary>
		public FsmString storeAnim;
		/// <summary>
		/// This output holds the GameObject name chosen for the key. Many keys share one value,
		/// such as "HEAD", "NONE" or "LADYBUG_PERS".
		/// </summary>
		public FsmString storeGO;

		public override void OnEnter()
		{
            // There is no default branch. A null or unknown key matches no case, so SetStoreParams
            // is not called. storeAnim and storeGO then keep whatever earlier values they held,
            // which may belong to a previous character.
            switch (charName.Value)
            {
                // Example: charName "AKULA" stores "AKULA_1_1" in storeAnim and "AKULA_PERS" in
                // storeGO.
                case "AKULA":
                    SetStoreParams("AKULA_1_1", "AKULA_PERS");
                    break;
                case "BABOCHKA":
                    SetStoreParams("Babochka_Head", "HEAD_CONTROL");
                    break;
                case "VERTOLYOT":
                    SetStoreParams("VERT_PIC", "VERTOLYOT_PERS");
                    break;
                case "GRUZOVIK":
                    SetStoreParams("KUZOV_11", "KUZOV_CONTROL");
                    break;
                case "DINOZAVR":
                    SetStoreParams("HEAD_DINO", "HEAD");
                    break;
                // ENOT, EZZ and many later keys all store the GO name "HEAD", so storeGO alone
                // does not tell these characters apart. Only their storeAnim values differ.
                case "ENOT":
                    SetStoreParams("HEAD_PADOSTY", "HEAD");
                    break;
                case "EZZ":
                    SetStoreParams("EZZ_Head", "HEAD");
                    break;
                // ZHUK and LADYBUG store the identical pair, so both keys lead to the same
                // animation and object names.
                case "ZHUK":
                    SetStoreParams("LADYBUG_PERS_Golova", "LADYBUG_PERS");
                    break;
                case "ZAYAC":
                    SetStoreParams("Krol_Pers_HVOST", "KROLIK_PERS");
                    break;
                case "INDYK":
                    SetStoreParams("HEAD_GOLOVA", "HEAD");
                    break;
                case "YOG":
                    SetStoreParams("YOG_HEAD", "HEAD");
                    break;
                case "KOSHKA":
                    SetStoreParams("Kot_HEAD", "HEAD");
                    break;
                case "LYAGUSHKA":
                    SetStoreParams("Lyaguha_Head_KVA", "HEAD");
                    break;
                case "MASHINKA":
                    SetStoreParams("Mashinka_PYH", "CAR_PERS");
                    break;
                case "NOSOROG":
                    SetStoreParams("NOSOROG_HEAD", "HEAD");
                    break;
                case "OVECHKA":
                    SetStoreParams("Ovechka_HEAD", "HEAD");
                    break;
                case "PAROVOZ":
                    SetStoreParams("PAROVOZ_CIKL", "PAROVOZ_PERS");
                    break;
                case "RAKETA":
                    SetStoreParams("VI_FI", "WIFI");
                    break;
                case "SVINKA":
                    SetStoreParams("Svinka_XRYU", "SVINKA_PERS");
                    break;
                case "TUCHKA":
                    SetStoreParams("TUCHKA_Pers_Ulybka", "TUCHKA_PERS");
                    break;
                case "ULITKA":
                    SetStoreParams("Ulitka_Pers_Golova", "ULITKA_PERS");
                    break;
                case "FILIN":
                    SetStoreParams("HEAD_SOVA_hoot", "HEAD");
                    break;
                case "HOMYAK":
                    SetStoreParams("Ham_H_Ushi_1", "HEAD");
                    break;
                case "CVETOK":
                    SetStoreParams("Cvetok_Head", "HEAD");
                    break;
                case "CHEREPAHA":
                    SetStoreParams("Cherepaha_Head_Smeh", "HEAD");
                    break;
                // SHMEL and QUEENBEE share this animation name but store different GO names.
                case "SHMEL":
                    SetStoreParams("Pchela_Pers_Ulybka", "PCHELA_PERS");
                    break;
                case "SHCHENOK":
                    SetStoreParams("DOG_breath", "HEAD");
                    break;
                case "PODJOMNIY_KRAN":
                    SetStoreParams("KRAN_na_MESTE", "KRAN_PERS");
                    break;
                case "MYSHKA":
                    SetStoreParams("MISH_Pers_Golova", "MYSHKA_PERS");
                    break;
                case "LOSS":
                    SetStoreParams("LOSS_SMEH", "HEAD");
                    break;
                case "EXCAVATOR":
                    SetStoreParams("FARA", "TELO");
                    break;
                case "YULA":
                    SetStoreParams("YULA_PERS_START", "YULA_PERS");
                    break;
                case "YAHTA":
                    SetStoreParams("KORABLIK_PERS_START", "KORABLIK_PERS");
                    break;
                case "AIRPLANE":
                    SetStoreParams("POKACHIVANIE", "Airplane_Pers");
                    break;
                case "COW":
                    SetStoreParams("KOROVKA_HEAD", "HEAD");
                    break;
                case "GIRAFFE":
                    SetStoreParams("GIRAFFE_HEAD", "HEAD");
                    break;
                case "HEN":
                    SetStoreParams("HEN_1", "HEN_PERS");
                    break;
                case "INDEEC":
                    SetStoreParams("STRELA", "INDEEC_PERS");
                    break;
                case "JELLYFISH":
                    SetStoreParams("KOLOKOLCHIK", "JELLYFISH_PERS");
                    break;
                case "LADYBUG":
                    SetStoreParams("LADYBUG_PERS_Golova", "LADYBUG_PERS");
                    break;
                case "NEST":
                    SetStoreParams("NEST_1", "NEST_PERS");
                    break;
                case "QUEENBEE":
                    SetStoreParams("Pchela_Pers_Ulybka", " Queen-Bee_PERS");
                    break;
                case "UFO":
                    SetStoreParams("ULITKA_1", "ULITKA_PERS");
                    break;
                case "VAN":
                    SetStoreParams("VAN_PERS", "VAN_PERS_START");
                    break;
                case "WHALE":
                    SetStoreParams("WHALE_MASHET", "WHALE_PERS");
                    break;
                // XRAYFISH stores one string as both the animation name and the GO name.
                case "XRAYFISH":
                    SetStoreParams("PLAVNIKI_ALL", "PLAVNIKI_ALL");
                    break;
                case "ZEBRA":
                    SetStoreParams("SHEYA_IGOGO", "SHEYA");
                    break;
                case "APPLE":
                    SetStoreParams("Yabloko_2", "APPLE_PERS");
                    break;
                case "BIRD":
                    SetStoreParams("PTICHKA_Poklon1", "PTICHKA_PERS");
                    break;
                case "BULL":
                    SetStoreParams("HEAD_MUUU", "HEAD");
                    break;
                case "CLOWN":
                    SetStoreParams("CLOWN_Head", "HEAD");
                    break;
                case "ELEPHANT":
                    SetStoreParams("TU-TU", "ELEPHANT_PERS");
                    break;
                case "FAN":
                    SetStoreParams("LOPASTI_Vrashenie", "LOPASTI_VSE_PERS");
                    break;
                case "JAGUAR":
                    SetStoreParams("JAGUAR_ZEV", "JAGUAR_PERS");
                    break;
                case "OSTRICH":
                    SetStoreParams("OSTRICH_Head", "OSTRICH_PERS");
                    break;
                case "PARROT":
                    // PARROT is the only key that stores an empty animation name.
                    // PlayAnimatorAnimCasual and PlayWithSound in this document both finish
                    // without playing when their animName is empty.
                    SetStoreParams(string.Empty, "PARROT_PERS");
                    break;
                case "SUN":
                    SetStoreParams("SUN_HEAD", "HEAD");
                    break;
                case "XYLOPHONE":
                    SetStoreParams("IGRA_1", "XYLOPHONE_PERS");
                    break;
                case "BEAR":
                    SetStoreParams("Head_Radost", "HEAD");
                    break;
                case "CHEESE":
                    SetStoreParams("SIR", "CHEESE_PERS");
                    break;
                case "DOLPHIN":
                    SetStoreParams("DOLFIN_Smex", "DOLPHIN");
                    break;
                case "DUCK":
                    SetStoreParams("DUCK_TOP", "DUCK_PERS");
                    break;
                // FOOTBALL and NINEPINS write the literal "NONE" to both outputs. Unlike an
                // unknown key, they overwrite the previous values.
                case "FOOTBALL":
                    SetStoreParams("NONE", "NONE");
                    break;
                case "FOX":
                    SetStoreParams("HEAD_Smex", "HEAD");
                    break;
                case "HAMBURGER":
                    SetStoreParams("HAMBURGER_IN", "HAMBURGER_PERS");
                    break;
                case "IRON":
                    SetStoreParams("Par", "PAR");
                    break;
                case "KOALA":
                    SetStoreParams("Koala_Head", "HEAD");
                    break;
                case "LION":
                    SetStoreParams("RYCHANIE", "LION_PERS");
                    break;
                case "LOBSTER":
                    SetStoreParams("LOBSTER_TAIL", "LOBSTER_PERS");
                    break;
                case "GRIB":
                    SetStoreParams("GRIB_RASTET", "GRIB_PERS");
                    break;
                case "NINEPINS":
                    SetStoreParams("NONE", "NONE");
                    break;
                case "PICTURE":
                    SetStoreParams("Yahta", "KORABLIK_PERS_CONTROL");
                    break;
                case "STRAWBERRY":
                    SetStoreParams("Head_2", "HEAD_2");
                    break;
                case "UMBRELLA":
                    SetStoreParams("ZAKRYVANIE", "KUPOL_VES");
                    break;
                case "UNICORN":
                    SetStoreParams("Head", "UNICORN_PERS");
                    break;
                case "WATER_LILY":
                    SetStoreParams("LILY_na_VOLNAH_CIKL", "WATER_LILY_PERS");
                    break;
                case "WINDSURF":
                    SetStoreParams("WINDSURF_PERS_na_GREBNE", "WINDSURF_PERS");
                    break;
                // The GO name keeps the "(Clone)" suffix that Unity adds to instantiated objects,
                // so it matches an instantiated copy's name exactly.
                case "CHICKEN":
                    SetStoreParams("Pers_Skok", "CHICKEN(Clone)");
                    break;
                case "WAGON":
                    SetStoreParams("VAGON_KACHANIE", "WAGON_VERH_VES");
                    break;
                case "IGUANA":
                    SetStoreParams("Iguana_No", "IGUANA_PERS");
                    break;
            }

            // Finish runs whether or not a case matched; the action never waits a frame.
            Finish();
		}

        /// <summary>
        /// Both outputs are written together, so after any matched case they always describe the
        /// same key.
        /// </summary>
        void SetStoreParams(string animation, string neededGO)
        {
            storeAnim.Value = animation;
            storeGO.Value = neededGO;

        } 
        
  

	}
}
