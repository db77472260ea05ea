/*
 * ScriptableObject holding a fixed table that maps letter keys to display colors, reached through
 * a lazily created shared instance. The constructor builds the whole table once, and the read-only
 * field exposes it. Several keys share the same color; the colors are nine static RGBA values,
 * each with alpha below 1, so all of them are partly transparent.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Lornetra
{
    public class LettersColor : ScriptableObject
    {
        /// <summary>
        /// Backing field for the instance property; stays null until the first access.
        /// </summary>
        private static LettersColor _instance = null;
        /// <summary>
        /// Creates the instance on first access and returns the same one after that. Unity's
        /// overloaded == also treats a destroyed object as null, so in that case a new instance is
        /// created.
        /// </summary>
        public static LettersColor instance
        {
            get
            {
                if (_instance == null)
                {
                    // CreateInstance runs the constructor below, which fills
                    // LetterColorDictionary.
                    _instance = LettersColor.CreateInstance<LettersColor>();
                }
                return _instance;
            }
        }

        //RGBA
        static Color blueColor = new Color(0.031f, 0.356f, 1f, 0.88f);
        /// <summary>
        /// Components are red, green, blue, alpha in the 0 to 1 range.
        /// </summary>
        static Color liteblueColor = new Color(0, 0.792f, 1f, 0.792f);
        static Color redColor = new Color(1f, 0, 0, 0.878f);
        static Color pinkColor = new Color(1, 0.031f, 0.537f, 0.717f);
        static Color violetColor = new Color(0.325f, 0, 1f, 0.753f);
        static Color greenColor = new Color(0.1f, 0.984f, 0.027f, 0.88f);
        static Color litegreenColor = new Color(0.737f, 1f, 0f, 0.878f);
        static Color yellowColor = new Color(1f, 0.792f, 0.012f, 0.717f);
        static Color orangeColor = new Color(0.98f, 0.474f, 0.058f, 0.9f);

        /// <summary>
        /// Readonly only stops the field from being reassigned; entries can still be added to or
        /// removed from the dictionary.
        /// </summary>
        public readonly SortedDictionary<string, Color> LetterColorDictionary;

        /// <summary>
        /// Builds the table with Add, which throws ArgumentException on a repeated key. Each key
        /// must therefore be unique, even where keys differ only by a trailing mark such as "B" and
        /// "B'".
        /// </summary>
        public LettersColor()
        {
            // SortedDictionary keeps keys in order under the default string comparer, so
            // enumeration order does not follow the order of the Add calls.
            var dictionary = new SortedDictionary<string, Color>();

            dictionary.Add("A", LettersColor.redColor);
            dictionary.Add("B'", LettersColor.greenColor);
            dictionary.Add("B", LettersColor.blueColor);
            dictionary.Add("G'", LettersColor.pinkColor);
            dictionary.Add("D'", LettersColor.litegreenColor);
            dictionary.Add("E", LettersColor.orangeColor);
            dictionary.Add("YO", LettersColor.violetColor);
            dictionary.Add("ZH", LettersColor.yellowColor);
            dictionary.Add("Z'", LettersColor.greenColor);
            dictionary.Add("I'", LettersColor.pinkColor);
            dictionary.Add("J'", LettersColor.liteblueColor);
            dictionary.Add("K", LettersColor.orangeColor);
            dictionary.Add("L'", LettersColor.redColor);
            dictionary.Add("M", LettersColor.blueColor);
            dictionary.Add("H", LettersColor.litegreenColor);
            dictionary.Add("O", LettersColor.orangeColor);
            dictionary.Add("P'", LettersColor.violetColor);
            dictionary.Add("P", LettersColor.greenColor);
            dictionary.Add("C", LettersColor.redColor);
            dictionary.Add("T", LettersColor.blueColor);
            dictionary.Add("U'", LettersColor.yellowColor);
            dictionary.Add("F'", LettersColor.blueColor);
            dictionary.Add("X", LettersColor.greenColor);
            dictionary.Add("C'", LettersColor.pinkColor);
            dictionary.Add("CH", LettersColor.yellowColor);
            dictionary.Add("SH", LettersColor.litegreenColor);
            dictionary.Add("SHH", LettersColor.liteblueColor);
            // Keys made only of apostrophes, such as "''" and "'", are ordinary distinct strings
            // and do not clash with each other.
            dictionary.Add("''", LettersColor.yellowColor);
            dictionary.Add("Y'", LettersColor.redColor);
            dictionary.Add("'", LettersColor.greenColor);
            dictionary.Add("E'", LettersColor.liteblueColor);
            dictionary.Add("YU", LettersColor.orangeColor);
            dictionary.Add("YA", LettersColor.violetColor);
            dictionary.Add("Q", LettersColor.blueColor);
            dictionary.Add("J", LettersColor.yellowColor);
            dictionary.Add("Y", LettersColor.yellowColor);
            dictionary.Add("U", LettersColor.liteblueColor);
            dictionary.Add("L", LettersColor.liteblueColor);
            dictionary.Add("W", LettersColor.orangeColor);
            dictionary.Add("V", LettersColor.redColor);
            dictionary.Add("I", LettersColor.redColor);
            dictionary.Add("S", LettersColor.redColor);
            dictionary.Add("G", LettersColor.litegreenColor);
            dictionary.Add("N", LettersColor.pinkColor);
            dictionary.Add("D", LettersColor.pinkColor);
            dictionary.Add("F", LettersColor.violetColor);
            dictionary.Add("R", LettersColor.violetColor);
            dictionary.Add("Z", LettersColor.violetColor);
            // Keys with suffixes such as "..", "^", "~", "." and "'" are separate entries from
            // their base letter. Most of them reuse the base letter's color, but for example "O."
            // maps to blue while "O" maps to orange.
            dictionary.Add("A..", LettersColor.redColor);
            dictionary.Add("O..", LettersColor.orangeColor);
            dictionary.Add("U..", LettersColor.liteblueColor);
            dictionary.Add("S..", LettersColor.redColor);
            dictionary.Add("A^", LettersColor.redColor);
            dictionary.Add("A'", LettersColor.redColor);
            dictionary.Add("A~", LettersColor.redColor);
            dictionary.Add("A.", LettersColor.redColor);
            dictionary.Add("S.", LettersColor.redColor);
            dictionary.Add("O.", LettersColor.blueColor);
            dictionary.Add("O^", LettersColor.blueColor);
            dictionary.Add("O~", LettersColor.blueColor);
            dictionary.Add("O'", LettersColor.blueColor);
            dictionary.Add("E''", LettersColor.liteblueColor);
            dictionary.Add("E^", LettersColor.liteblueColor);
            dictionary.Add("E.", LettersColor.liteblueColor);
            dictionary.Add("Y..", LettersColor.yellowColor);
            dictionary.Add("N~", LettersColor.pinkColor);
            dictionary.Add("G^", LettersColor.litegreenColor);
            dictionary.Add("C..", LettersColor.litegreenColor);
            dictionary.Add("I..", LettersColor.liteblueColor);
            dictionary.Add("I''", LettersColor.liteblueColor);
            dictionary.Add("I~", LettersColor.liteblueColor);
            dictionary.Add("I^", LettersColor.liteblueColor);
            dictionary.Add("I.", LettersColor.liteblueColor);
            dictionary.Add("U.", LettersColor.liteblueColor);
            dictionary.Add("U^", LettersColor.liteblueColor);
            dictionary.Add("U''", LettersColor.liteblueColor);

            // The table is assigned once at construction.
            this.LetterColorDictionary = dictionary;
        }
    }
}
