using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The letters of each language and the characters that stand for them, loaded from
/// Resources/Alphabets/: Common.json (letter colours, excluded box colours, every character with
/// its animation tag) and one file per language (its letters in alphabet order with their
/// characters, and each character's word in syllables and their sounds). Letter numbers count
/// from 1; character numbers are 1-based positions in Common.json's character list.
/// </summary>
public class Alphabets
{
	private const string DataPath = "Alphabets/";
	private const string FallbackLang = "en";
	/// <summary>
	/// The free letters RZ_RateLoader writes when the remote settings never arrived.
	/// </summary>
	private const int DefaultFreeLetters = 7;
	/// <summary>
	/// How long a click accepted by LockClick keeps the next one out.
	/// </summary>
	private const float ClickLockTime = 0.5f;

	private static Alphabets _instance;
	public static Alphabets instance
	{
		get { return _instance ?? (_instance = new Alphabets()); }
	}

	private readonly Dictionary<string, AlphabetData> _alphabets = new Dictionary<string, AlphabetData>();
	private readonly Dictionary<string, int> _characterNums = new Dictionary<string, int>();
	private readonly Dictionary<string, string> _animTags = new Dictionary<string, string>();
	private float _clickLockedUntil;

	/// <summary>
	/// Character names by character number.
	/// </summary>
	public Dictionary<int, string> Perses { get; private set; }

	/// <summary>
	/// Colour name of each letter ("Red", "LiteBlue", ...), as the blob prefabs are named.
	/// </summary>
	public Dictionary<string, string> LetterColor { get; private set; }

	/// <summary>
	/// The box colours (1 to 6, joined by '_') that a letter of this colour must not stand on.
	/// </summary>
	public Dictionary<string, string> BadColors { get; private set; }

	private Alphabets()
	{
		var common = JsonUtility.FromJson<CommonData>(Resources.Load<TextAsset>(DataPath + "Common").text);
		Perses = new Dictionary<int, string>();
		for (var i = 0; i < common.characters.Length; i++)
		{
			var character = common.characters[i];
			Perses.Add(i + 1, character.name);
			_characterNums.Add(character.name, i + 1);
			_animTags.Add(character.name, character.animTag);
		}
		LetterColor = new Dictionary<string, string>();
		foreach (var c in common.colors)
			LetterColor.Add(c.letter, c.color);
		BadColors = new Dictionary<string, string>();
		foreach (var c in common.badColors)
			BadColors.Add(c.color, c.boxes);
	}

	public int AlphabetLength
	{
		get { return Current.letters.Length; }
	}

	/// <summary>
	/// Letter key of a letter number; empty for a number outside 1..AlphabetLength.
	/// </summary>
	public string getLetter(int num)
	{
		var letters = Current.letters;
		return num >= 1 && num <= letters.Length ? letters[num - 1].letter : string.Empty;
	}

	/// <summary>
	/// Letter number of a letter key, -1 if the current alphabet has no such letter.
	/// </summary>
	public int getNum(string letter)
	{
		var letters = Current.letters;
		for (var i = 0; i < letters.Length; i++)
			if (letters[i].letter == letter)
				return i + 1;
		return -1;
	}

	/// <summary>
	/// True when the content is bought (or the app is the paid edition): read back each time from
	/// the purchases InAppProducts keeps in MgLocalPrefs, so it stays locked until one is bought.
	/// </summary>
	public bool IsFullContent
	{
		get
		{
			var products = InAppProducts.instance;
			if (products.GetUnlock(products.ProductIdPurchaseAll))
				return true;
			foreach (var productId in products.GetInAppProductIds())
			{
				var bought = 0;
				if (MgLocalPrefs.instance.GetInt(productId, ref bought) && bought > 0)
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Number of free letters in the current language: the larger of the count the remote
	/// settings stored in PlayerPrefs ("Free_ru", ...; RZ_RateLoader's default 7 when unset) and
	/// the saved ContainerForFreeContent, at most the alphabet's length.
	/// </summary>
	public int MaxFreeLetterNum()
	{
		var lang = CurrentLang;
		var free = PlayerPrefs.GetInt("Free_" + lang, DefaultFreeLetters);
		var saved = ContainerForFreeContent.LoadFromFile();
		if (saved != null)
			free = Mathf.Max(free, SavedFreeCount(saved, lang));
		return Mathf.Min(free, AlphabetLength);
	}

	private static int SavedFreeCount(ContainerForFreeContent saved, string lang)
	{
		switch (lang)
		{
			case "ru": return saved.ru;
			case "de": return saved.de;
			case "fr": return saved.fr;
			case "es": return saved.es;
			default: return saved.en;
		}
	}

	/// <summary>
	/// Letters mode (one box per letter) instead of syllables mode; PlayerPrefs "OneCharMode" 1.
	/// </summary>
	public bool OneCharMode
	{
		get { return PlayerPrefs.GetInt("OneCharMode", 0) == 1; }
	}

	/// <summary>
	/// Character numbers of a letter, its main character first; a new list each call, empty for an
	/// unknown letter number.
	/// </summary>
	public List<int> getPerses(int letterNum)
	{
		var result = new List<int>();
		var letters = Current.letters;
		if (letterNum < 1 || letterNum > letters.Length)
			return result;
		foreach (var name in letters[letterNum - 1].characters)
			result.Add(_characterNums[name]);
		return result;
	}

	/// <summary>
	/// The character's word in the current language letter by letter, e.g. "K", "O", "S", "H",
	/// "K", "A"; a space or "-" stays an entry of its own.
	/// </summary>
	public List<string> getSpell(int persNum)
	{
		var result = new List<string>();
		foreach (var syllable in Word(persNum).syllables)
			result.AddRange(DivideWordToLetters(syllable, '/'));
		return result;
	}

	/// <summary>
	/// The character's word in syllables, each its letter keys joined by '/', e.g. "K/O/S/H", "K/A".
	/// </summary>
	public List<string> getSyllablesSpell(int persNum)
	{
		return new List<string>(Word(persNum).syllables);
	}

	/// <summary>
	/// Sound name of each entry of getSyllablesSpell (Sounds/Syllables/&lt;lang&gt;/&lt;name&gt;),
	/// e.g. "kosh", "ka".
	/// </summary>
	public List<string> getTranskription(int persNum)
	{
		return new List<string>(Word(persNum).transcription);
	}

	/// <summary>
	/// Splits at the separator, dropping empty parts: ("K/O/S/H", '/') gives K, O, S, H.
	/// </summary>
	public List<string> DivideWordToLetters(string word, char separator)
	{
		return new List<string>(word.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries));
	}

	/// <summary>
	/// The main character of every letter, by letter number, as "&lt;character number&gt;_&lt;name&gt;".
	/// </summary>
	public SortedDictionary<int, string> GetCharactersByCurrentLanguage()
	{
		var result = new SortedDictionary<int, string>();
		var letters = Current.letters;
		for (var i = 0; i < letters.Length; i++)
		{
			var name = letters[i].characters[0];
			result.Add(i + 1, _characterNums[name] + "_" + name);
		}
		return result;
	}

	/// <summary>
	/// The character name in an entry of GetCharactersByCurrentLanguage: "29_PODJOMNIY_KRAN" gives
	/// "PODJOMNIY_KRAN".
	/// </summary>
	public string GetRightNameOfCharacter(string character)
	{
		return character.Substring(character.IndexOf('_') + 1);
	}

	/// <summary>
	/// Which way the character's art faces: "R", "L" or "F" (front); empty for an unknown name.
	/// </summary>
	public string GetAnimTag(string characterName)
	{
		string tag;
		return _animTags.TryGetValue(characterName, out tag) ? tag : string.Empty;
	}

	/// <summary>
	/// The click guard: true when a click may go through, which then keeps clicks out for half a
	/// second.
	/// </summary>
	public bool LockClick()
	{
		var now = Time.realtimeSinceStartup;
		if (now < _clickLockedUntil)
			return false;
		_clickLockedUntil = now + ClickLockTime;
		return true;
	}

	private static string CurrentLang
	{
		get { return AppState.instance.currentLangStr; }
	}

	/// <summary>
	/// The current language's alphabet, English for a language the game has no letters for.
	/// </summary>
	private AlphabetData Current
	{
		get
		{
			var lang = CurrentLang;
			AlphabetData data;
			if (_alphabets.TryGetValue(lang, out data))
				return data;
			var file = Resources.Load<TextAsset>(DataPath + lang);
			if (file == null)
			{
				Debug.LogWarning("Alphabets: no letters for language " + lang + ", using " + FallbackLang);
				file = Resources.Load<TextAsset>(DataPath + FallbackLang);
			}
			data = JsonUtility.FromJson<AlphabetData>(file.text);
			_alphabets.Add(lang, data);
			return data;
		}
	}

	private WordData Word(int persNum)
	{
		string name;
		if (Perses.TryGetValue(persNum, out name))
			foreach (var word in Current.words)
				if (word.character == name)
					return word;
		throw new ArgumentException("Alphabets: character " + persNum + " has no word in " + CurrentLang);
	}

	[Serializable]
	private class CommonData
	{
		public LetterColorData[] colors;
		public BadColorData[] badColors;
		public CharacterData[] characters;
	}

	[Serializable]
	private class LetterColorData
	{
		public string letter;
		public string color;
	}

	[Serializable]
	private class BadColorData
	{
		public string color;
		public string boxes;
	}

	[Serializable]
	private class CharacterData
	{
		public string name;
		public string animTag;
	}

	[Serializable]
	private class AlphabetData
	{
		public LetterData[] letters;
		public WordData[] words;
	}

	[Serializable]
	private class LetterData
	{
		public string letter;
		public string[] characters;
	}

	[Serializable]
	private class WordData
	{
		public string character;
		public string[] syllables;
		public string[] transcription;
	}
}
