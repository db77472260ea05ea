/*
 * Checks the Alphabets data lookups for five languages, the free-letter limit and how a purchase
 * lifts it, the click guard, sounds with fades, an animation played with its sound, and every
 * easing curve. Each test begins with Host.Reset, and time passes only through Host.RunSeconds, so
 * timings are exact simulated seconds. A language is chosen by writing
 * AppState.instance.currentLangStr before the Alphabets singleton is read (InLanguage). Tests that
 * touch purchases first point persistentDataPath at a fresh temporary folder and null the settings
 * singletons by reflection, so they rebuild from that folder, and they do this again in a finally
 * block.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;
using AlvevanLA.Easing;
using Beldero.Utils;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's data and media helpers: alphabets and their characters, free letters and the
    /// unlock, the click guard, sounds, animations with sound, easing.
    /// </summary>
    [Collection("Engine")]
    public class AlphabetsTests
    {
        /// <summary>
        /// Each row gives the language, its letter count and the name of its last letter, and in
        /// all five languages letter 1 is A.
        /// </summary>
        [Theory]
        [InlineData("ru", 33, "YA")]
        [InlineData("en", 26, "Z")]
        [InlineData("de", 30, "S..")]
        [InlineData("fr", 26, "Z")]
        [InlineData("es", 27, "Z")]
        public void LettersAndNumbersRoundTrip(string lang, int length, string lastLetter)
        {
            Host.Reset();
            // InLanguage writes the language before the singleton is read.
            var alp = InLanguage(lang);

            Assert.Equal(length, alp.AlphabetLength);
            Assert.Equal("A", alp.getLetter(1));
            Assert.Equal(lastLetter, alp.getLetter(length));
            // Every number from 1 to the length must map to a letter and back again, and must have
            // at least one character and a colour entry.
            for (var num = 1; num <= length; num++)
            {
                Assert.Equal(num, alp.getNum(alp.getLetter(num)));
                Assert.NotEmpty(alp.getPerses(num));
                Assert.True(alp.LetterColor.ContainsKey(alp.getLetter(num)));
            }
            // Out of range, an unknown letter gives -1 and a number past the end gives the empty
            // string rather than an exception.
            Assert.Equal(-1, alp.getNum("A~"));
            Assert.Equal(string.Empty, alp.getLetter(length + 1));
        }

        [Fact]
        public void LetterCharactersAndTheirSpelling()
        {
            Host.Reset();
            var alp = InLanguage("ru");
            // k is the 1-based number of K in the Russian alphabet.
            var k = alp.getNum("K");

            // getPerses gives indices of characters into alp.Perses, in order.
            var perses = alp.getPerses(k);
            Assert.Equal(new[] { "KOSHKA", "KOALA", "CLOWN" }, perses.ConvertAll(p => alp.Perses[p]));
            // The per-language character entry joins the index and the name with an underscore.
            Assert.Equal(perses[0] + "_KOSHKA", alp.GetCharactersByCurrentLanguage()[k]);
            // Syllables keep their letters joined by slashes, the transcription is one Cyrillic
            // string per syllable, and getSpell flattens everything to letters, with SH kept as
            // one.
            Assert.Equal(new[] { "K/O/SH", "K/A" }, alp.getSyllablesSpell(perses[0]));
            Assert.Equal(new[] { "кош", "ка" }, alp.getTranskription(perses[0]));
            Assert.Equal(new[] { "K", "O", "SH", "K", "A" }, alp.getSpell(perses[0]));
            Assert.Equal(new[] { "K", "O", "SH" }, alp.DivideWordToLetters("K/O/SH", '/'));
            // The colour comes from a two-step lookup: the letter gives a key in LetterColor, and
            // that key is looked up in BadColors.
            Assert.Equal("2_3", alp.BadColors[alp.LetterColor["K"]]);
            // GetRightNameOfCharacter gives the name part of such an index_name entry.
            Assert.Equal("PODJOMNIY_KRAN", alp.GetRightNameOfCharacter(alp.GetCharactersByCurrentLanguage()[alp.getNum("''")]));

            // The same character is spelled in the language chosen.
            InLanguage("en");
            // The result of InLanguage is not used here: the alp taken earlier now spells in
            // English, so the switch reaches it through AppState.
            Assert.Equal(new[] { "K", "O", "A", "L", "A" }, alp.getSpell(perses[1]));
            // A dash and a space are kept as their own entries between syllables.
            Assert.Equal(new[] { "X", "-", "R/A/Y", " ", "F/I/S/H" }, alp.getSyllablesSpell(alp.getPerses(alp.getNum("X"))[1]));
        }

        [Fact]
        public void FreeLetterLimitBeforeAndAfterTheUnlock()
        {
            Host.Reset();
            // ForgetSavedState comes first, so that UseProductSettings reads through freshly built
            // singletons.
            ForgetSavedState();
            UseProductSettings();
            try
            {
                var alp = InLanguage("en");
                Assert.False(alp.IsFullContent);
                // With nothing saved and nothing bought, 7 English letters are free.
                Assert.Equal(7, LetterLimit(alp));

                // PlayerPrefs raises the limit to 10, and a saved ContainerForFreeContent then
                // overrides that with 12.
                PlayerPrefs.SetInt("Free_en", 10);
                Assert.Equal(10, LetterLimit(alp));
                new ContainerForFreeContent { en = 12 }.SaveToFile();
                Assert.Equal(12, LetterLimit(alp));

                // What IAPProxyController does once the store reports the purchase paid.
                var products = InAppProducts.instance;
                // Buying the first product id lifts the limit to the whole alphabet of 26.
                products.UpdateBoughtProduct(products.GetInAppProductIds()[0]);
                Assert.True(alp.IsFullContent);
                Assert.Equal(26, LetterLimit(alp));
            }
            finally
            {
                // This runs even when an assertion fails, so the purchase made above stays in this
                // test's own folder.
                ForgetSavedState();
            }
        }

        [Fact]
        public void ClickGuardLetsOneClickThroughAtATime()
        {
            Host.Reset();
            // Nulling the singleton drops any click lock left over from earlier tests.
            typeof(Alphabets).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var alp = Alphabets.instance;

            Assert.True(alp.LockClick());
            // A second lock right away is refused, and 0.6 s later one goes through again.
            Assert.False(alp.LockClick());
            Host.RunSeconds(0.6f);
            Assert.True(alp.LockClick());
        }

        [Fact]
        public void SoundPlaysAndFadesOut()
        {
            Host.Reset();
            // The result converts to false once it is destroyed, as Unity objects do, and its name
            // is Audio: plus the clip name.
            var sound = Audio.PlaySound("Click");
            Assert.True(sound);
            Assert.Equal("Audio:Click", sound.name);
            Assert.Equal(1, AudioController.SoundsCount);

            // At 0.25 s into the 0.5 s fade the volume is around half, and by 0.55 s the sound is
            // destroyed and no longer counted.
            sound.Fade(0.5f, -1f);
            Host.RunSeconds(0.25f);
            Assert.InRange(sound.GetComponent<AudioSource>().volume, 0.4f, 0.6f);
            Host.RunSeconds(0.3f);

            Assert.Equal(0, AudioController.SoundsCount);
            Assert.False(sound);

            // StopAll removes every playing sound at once.
            Audio.PlaySound("Click");
            Audio.PlaySound("Click");
            AudioController.StopAll();
            Assert.Equal(0, AudioController.SoundsCount);
        }

        [Fact]
        public void AnimationPlaysWithItsSoundUntilItsLength()
        {
            Host.Reset();
            var box = new GameObject("Box");
            var animation = box.AddComponent<Animation>();
            // The clip lasts 0.5 s and its sound 3 s, and the sound is removed when the clip ends,
            // not when the sound would.
            animation.AddClip(new AnimationClip("BOX_SCALE", 0.5f), "BOX_SCALE");
            Resources.Register("Sounds/BOX_SCALE", new AudioClip { name = "BOX_SCALE", length = 3f });

            Assert.NotNull(box.PlayWithSound("BOX_SCALE"));
            Assert.True(animation.isPlaying);
            Assert.Equal(1, AudioController.SoundsCount);
            Host.RunSeconds(0.4f);
            Assert.True(animation.isPlaying);
            Assert.Equal(1, AudioController.SoundsCount);
            Host.RunSeconds(0.2f);

            Assert.False(animation.isPlaying);
            Assert.Equal(0, AudioController.SoundsCount);
            // An unknown clip name gives null.
            Assert.Null(box.PlayWithSound("NO_SUCH_CLIP"));
        }

        [Fact]
        public void EasingGoesFromStartToEnd()
        {
            // linear is pinned to 21, so any reordering of EaseType shows up here.
            Assert.Equal(EaseType.linear, (EaseType)21);
            foreach (EaseType type in Enum.GetValues(typeof(EaseType)))
            {
                var ease = Easing.GetEasingFunction(type);
                // Each curve is called as (start, end, t) and must give start at t 0 and end at t
                // 1, to four places.
                Assert.Equal(2f, ease(2f, 12f, 0f), 4);
                Assert.Equal(12f, ease(2f, 12f, 1f), 4);
            }
            // Worked at t 0.5: linear gives 2 + 10 × 0.5 = 7, easeInQuad gives 10 × 0.25 = 2.5,
            // easeOutQuad gives 10 × 0.75 = 7.5, and easeInOutCubic is symmetric, so it gives 5.
            Assert.Equal(7f, Easing.GetEasingFunction(EaseType.linear)(2f, 12f, 0.5f), 4);
            Assert.Equal(2.5f, Easing.GetEasingFunction(EaseType.easeInQuad)(0f, 10f, 0.5f), 4);
            Assert.Equal(7.5f, Easing.GetEasingFunction(EaseType.easeOutQuad)(0f, 10f, 0.5f), 4);
            Assert.Equal(5f, Easing.GetEasingFunction(EaseType.easeInOutCubic)(0f, 10f, 0.5f), 4);
        }

        static Alphabets InLanguage(string lang)
        {
            AppState.instance.currentLangStr = lang;
            return Alphabets.instance;
        }

        /// <summary>
        /// The last letter a round may reach, as BOX_EndOrRestartGame counts it.
        /// </summary>
        static int LetterLimit(Alphabets alp)
        {
            return alp.IsFullContent ? alp.AlphabetLength : alp.MaxFreeLetterNum();
        }

        /// <summary>
        /// A data folder of its own, and the settings and saved purchases read again, so that no
        /// purchase is left for other tests.
        /// </summary>
        static void ForgetSavedState()
        {
            // A new folder per call, so files saved by earlier tests are never read.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "alphabets-tests-" + Guid.NewGuid());
            // Nulling _instance makes each singleton rebuild from the new folder the next time it
            // is used.
            foreach (var type in new[] { typeof(MgLocalPrefs), typeof(InAppProducts), typeof(PrjSettings) })
                type.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// The project and product settings the unlock reads: the shipped ones, else one product.
        /// </summary>
        static void UseProductSettings()
        {
            // A minimal PrjSettings is registered only when none loads.
            if (Resources.Load<PrjSettings>("Settings/PrjSettings") == null)
                Resources.Register("Settings/PrjSettings", Asset<PrjSettings>("{\"_platformSettings\": {\"android\": {\"_appStore\": \"google\"}}}"));
            // The name of the InAppProducts asset depends on the active platform, which
            // PrjSettings supplies, so PrjSettings must be in place first.
            var products = "Settings/" + PrjSettings.GetAssetNameToActivePlatform("InAppProducts");
            if (Resources.Load<InAppProducts>(products) == null)
                Resources.Register(products, Asset<InAppProducts>("{\"_products\": [{\"productId\": \"full\"}]}"));
        }

        static T Asset<T>(string json) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            // JsonMapper.Overwrite fills the new asset's fields from the JSON.
            JsonMapper.Overwrite(JsonNode.Parse(json), asset, true);
            return asset;
        }
    }
}
