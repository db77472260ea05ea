/*
 * Vertex layer indices 0 to 7, and a struct recording one character's bounds and its place in
 * text, line, word and paragraph.
 */
using UnityEngine;

namespace I2.SmartEdge
{
    public enum SEVerticesLayers
    {
        Original                =  0,
        FloorReflection_Back    = 1,
        Shadow                  = 2,
        Glow_Back               = 3,
        Outline                 = 4,
        Face                    = 5,
        Glow_Front              = 6,
        FloorReflection_Front   = 7,
        /// <summary>
        /// One past the last layer, so it can size arrays indexed by layer.
        /// </summary>
        length                  = 8
    }
    
    public struct SE_Character
    {
        public Vector2  Min;
        public Vector2  Max;
        public char     Character;
        public float    BaselineY;
        public float    Height;
        public int      iCharacterInText;
        public int      iCharacterInLine;
        public int      iLine;
        public int      iWord;
        public int      iWordInLine;
        public int      iParagraph;
    }
}
