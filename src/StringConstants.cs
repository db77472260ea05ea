/*
 * Shared string constants: PlayerPrefs keys, promo entry names with their app keys, Resources path
 * prefixes, hierarchy object names and character names. Several values here equal literals written
 * directly in other classes. Changing a value here does not change those literals, so matching
 * names can stop agreeing.
 */
using Beldero;
using UnityEngine;

using System.Collections.Generic;
public class StringConstants 
{
	/// <summary>
	/// Matches the suffix Unity adds to the names of instantiated copies; IsLetterDrawed removes
	/// the same literal.
	/// </summary>
	public const string clonePrefix = "(Clone)";

	/// <summary>
	/// These must be const so PromoInitialize.SetTransformParams can use them as case labels.
	/// </summary>
	public const string BOXES = "Boxes_Promo";
	public const string SUPERNUMBERS = "SuperNumbers_Promo";
	public const string MINI = "BelderoMini_Promo";
	public const string FF2 = "FunnyFood2_Promo";
	public const string DRAWABC = "DrawABC_Promo";
	public const string DRAW123 = "Draw123_Promo";
	/// <summary>
	/// Same value as the name InterfaceUnlockOnDestroy compares against.
	/// </summary>
	public const string InAppMenu = "InAppUIViewControl";

	/// <summary>
	/// Each key is paired with one promo name in PromoInitialize.GetCorrectPromoList; an installed
	/// app removes its promo.
	/// </summary>
	public const string BoxesAppKey = "beldero-boxes-abc";
	public const string SuperNumbersAppKey = "beldero-super-numbers";
	public const string BelderoMiniAppKey = "beldero-mini";
	public const string FF2AppKey = "wow-funny-food2";
	public const string DrawingABCAppKey = "beldero-draw-abc";
	public const string Mini123AppKey = "beldero-mini-123";

	/// <summary>
	/// Order matters: a cross digit d selects entry d-1 of what remains after removals. The list is
	/// static and mutable, so removals made by GetCorrectPromoList last for the session. For
	/// example, once SUPERNUMBERS is removed, digit 1 selects BOXES.
	/// </summary>
	public static List<string> crossCharacters = new List<string>
	{
		SUPERNUMBERS,
		BOXES,
		FF2,
		DRAWABC,
		DRAW123,
		MINI
	};

	/// <summary>
	/// The PromoInit flag: only the stored int 1 enables promo insertion.
	/// </summary>
	public const string crossAtAll = "CrossAtAll";
	/// <summary>
	/// PromoInit joins "Full" or "Lite", this part and the language string, which produces the same
	/// values as the full_cross_ and lite_cross_ constants below.
	/// </summary>
	public const string crossPart = "Cross_";

	public const string free_ru = "Free_ru";
	public const string free_en = "Free_en";
	public const string free_de = "Free_de";
	public const string free_fr = "Free_fr";
	public const string free_es = "Free_es";

	public const string full_cross_ru = "FullCross_ru";
	public const string lite_cross_ru = "LiteCross_ru";

	public const string full_cross_en = "FullCross_en";
	public const string lite_cross_en = "LiteCross_en";

	public const string full_cross_de = "FullCross_de";
	public const string lite_cross_de = "LiteCross_de";

	public const string full_cross_fr = "FullCross_fr";
	public const string lite_cross_fr = "LiteCross_fr";

	public const string full_cross_es = "FullCross_es";
	public const string lite_cross_es = "LiteCross_es";

	public const string rateThisApp = "RateThisApp";
	public const string zeroRateAppMenu = "ZeroRateAppMenu";
	public const string chanceToView = "ChanceToView";
	public const string chancer = "Chancer";
	public const string firstChanceToView = "FirstChanceToView";
	public const string chooseWindow = "ChooseWindow";
	public const string ZeroWindow = "ZeroWindow";

	public const string modeRandomValue = "ModeRandomValue";
	public const string chooseModeMenu = "ChooseModeMenu";
	public const string randomWindow = "RandomWindow";
	public const string menuWasInstantiated = "MenuWasInstantiated";
	public const string reviewButton = "ReviewButton";
	public const string isOldRateThisApp = "isOldRateThisApp";

	//for prefabs

	public const string textures_Passive = "Textures/Passive_";
	public const string prefabs_Navigation_UnAvaible = "PREFABS/StartScreen/Navigation/UnAvailable_";
	public const string prefabs_Navigation_Active = "PREFABS/StartScreen/Navigation/Active_";
	public const string prefabs_Bubbles_3DLetters = "PREFABS/MiniGames/BubblesGame/3DLetters/";
	public const string prefabs_Bubbles_WhiteLetters = "PREFABS/MiniGames/BubblesGame/WhiteLetters/";
	public const string prefabs_boxes_loaderTexScenarForBox = "PREFABS/MiniGames/BoxesGame/Boxes/LoaderTexScenarForBox";

	/// <summary>
	/// A slash-separated path through the same hierarchy names that InAppCharactersLoop walks one
	/// level at a time.
	/// </summary>
	public const string teloControl_teloPath = "LETTER/BODY_CONTROL/BODY/TELO_CONTROL/TELO";
	public const string letterCharactersPath = "PREFABS/LettersCharacters/";
	public const string promoIconPath = "PREFABS/StartScreen/Promo/Icon/Promo_Icon";
	public const string promoCharactersPath = "PREFABS/StartScreen/Promo/Icon/";
	public const string promoMenuPath = "PREFABS/StartScreen/Promo/Menu/";
	public const string rateThisAppPath = "PREFABS/Menu/RateThisAppMenu";
	public const string cardsCharactersPath = "PREFABS/StartScreen/Cards/";
	public const string charactersPartPath = "PREFABS/MiniGames/SwimCatchGame/CharactersPart/";
	public const string charactersPath = "PREFABS/MiniGames/Characters/";
	public const string bubbleParentPath = "PREFABS/MiniGames/BubblesGame/Bubbles/BubbleParent";
	public const string handHelperHintParticlePath = "PREFABS/MiniGames/SwimCatchGame/AdditionalObjects/NeededLetterHint";
	public const string interfaceName = "Interface";
	/// <summary>
	/// menuPart and settingsName are the same literals that SetScaleDependsOnApsect.OnDestroy
	/// checks; iconPart is the suffix shared by the promo names above.
	/// </summary>
	public const string menuPart = "_Menu";
	public const string iconPart = "_Promo";
	public const string settingsName = "Settings";

	public const string pupil = "PUPIL_";
	public const string orbit = "ORBIT_";

	public const string alphaMap = "_AlphaMap";

	public const string currentLang = "CurrentLang";
	public const string letter_Control = "Letter_Control";
	public const string letterControl = "LetterControl";
	public const string tablichkaControl = "TABLICHKA_CONTROL";
	public const string podstavka = "PODSTAVKA_";
	/// <summary>
	/// podveska, a number and control together give names such as "PODVESKA_1_CONTROL", the objects
	/// GetColorForNamePlate looks up.
	/// </summary>
	public const string podveska = "PODVESKA_";
	public const string control = "_CONTROL";

	/// <summary>
	/// Same names that InAppCharactersLoop and IsLetterDrawed pass to FindChild.
	/// </summary>
	public const string body_Control = "BODY_CONTROL";
	public const string telo_Control = "TELO_CONTROL";
	public const string letter_Contour = "LETTER_CONTOUR";

	/// <summary>
	/// One uppercase constant for each character. Each value equals its constant name, except
	/// QUEEN_BEE, whose value is "QUEENBEE".
	/// </summary>
	public const string AKULA  		 = "AKULA";
	public const string BABOCHKA 	 = "BABOCHKA";
	public const string VERTOLYOT 	 = "VERTOLYOT";
	public const string GRUZOVIK 	 = "GRUZOVIK";
	public const string DINOZAVR 	 = "DINOZAVR";
	public const string ENOT 		 = "ENOT";
	public const string EZZ 		 = "EZZ";
	public const string ZHUK 		 = "ZHUK";
	public const string ZAYAC 		 = "ZAYAC";
	public const string INDYK 		 = "INDYK";
	public const string IGUANA 		 = "IGUANA";
	public const string YOG 		 = "YOG";
	public const string KOSHKA 		 = "KOSHKA";
	public const string LYAGUSHKA 	 = "LYAGUSHKA";
	public const string MASHINKA 	 = "MASHINKA";
	public const string NOSOROG 	 = "NOSOROG";
	public const string OVECHKA 	 = "OVECHKA";
	public const string PAROVOZ 	 = "PAROVOZ";
	public const string RAKETA 		 = "RAKETA";
	public const string SVINKA 		 = "SVINKA";
	public const string TUCHKA 		 = "TUCHKA";
	public const string ULITKA 		 = "ULITKA";
	public const string FILIN 		 = "FILIN";
	public const string HOMYAK 		 = "HOMYAK";
	public const string CVETOK 		 = "CVETOK";
	public const string CHEREPAHA 	 = "CHEREPAHA";
	public const string SHMEL 		 = "SHMEL";
	public const string SHCHENOK 	 = "SHCHENOK";
	public const string PODJOMNIY_KRAN = "PODJOMNIY_KRAN";
	public const string MYSHKA 		 = "MYSHKA";
	public const string LOSS 		 = "LOSS";
	public const string EXCAVATOR 	 = "EXCAVATOR";
	public const string YULA 		 = "YULA";
	public const string YAHTA 		 = "YAHTA";
	public const string AIRPLANE 	 = "AIRPLANE";
	public const string CATERPILLAR  = "CATERPILLAR";
	public const string COW 		 = "COW";
	public const string GIRAFFE 	 = "GIRAFFE";
	public const string HEN 		 = "HEN";
	public const string INDEEC 		 = "INDEEC";
	public const string JELLYFISH 	 = "JELLYFISH";
	public const string KITTEN 		 = "KITTEN";
	public const string LADYBUG 	 = "LADYBUG";
	public const string NEST 		 = "NEST";
	public const string QUEEN_BEE 	 = "QUEENBEE";
	public const string UFO 		 = "UFO";
	public const string VAN 		 = "VAN";
	public const string WHALE 		 = "WHALE";
	public const string XRAYFISH 	 = "XRAYFISH";
	public const string ZEBRA 		 = "ZEBRA";
	public const string APPLE 		 = "APPLE";
	public const string BIRD 		 = "BIRD";
	public const string BULL 		 = "BULL";
	public const string CLOWN 		 = "CLOWN";
	public const string ELEPHANT 	 = "ELEPHANT";
	public const string FAN 		 = "FAN";
	public const string JAGUAR 		 = "JAGUAR";
	public const string OSTRICH 	 = "OSTRICH";
	public const string PARROT 		 = "PARROT";
	public const string SUN 		 = "SUN";
	public const string XYLOPHONE 	 = "XYLOPHONE";
	public const string BEAR 		 = "BEAR";
	public const string CHEESE 		 = "CHEESE";
	public const string DOLPHIN 	 = "DOLPHIN";
	public const string DONKEY 		 = "DONKEY";
	public const string DRAGONFLY 	 = "DRAGONFLY";
	public const string DUCK 		 = "DUCK";
	public const string FOOTBALL 	 = "FOOTBALL";
	public const string FOX 		 = "FOX";
	public const string HAMBURGER 	 = "HAMBURGER";
	public const string IRON 		 = "IRON";
	public const string KOALA 		 = "KOALA";
	public const string LION 		 = "LION";
	public const string LOBSTER 	 = "LOBSTER";
	public const string MOON 		 = "MOON";
	public const string GRIB 		 = "GRIB";
	public const string NINEPINS 	 = "NINEPINS";
	public const string PICTURE 	 = "PICTURE";
	public const string STRAWBERRY 	 = "STRAWBERRY";
	public const string UMBRELLA 	 = "UMBRELLA";
	public const string UNICORN 	 = "UNICORN";
	public const string WATER_LILY 	 = "WATER_LILY";
	public const string WINDSURF 	 = "WINDSURF";
	public const string CHICKEN 	 = "CHICKEN";
	public const string WAGON 	 = "WAGON";
}
