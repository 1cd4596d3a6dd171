/*
 * Holds a list of named font families, each with a main font and per-language fallback fonts that
 * carry a size factor; it has no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class Fonts : MonoBehaviour{
    
    [System.Serializable]
    public class FontFamily{
        public string name;
        public Font font;

        [System.Serializable]
        public class FontFallbacks{
            public Settings.Languages language;
            public Font font;
            public float sizeFactor;
        }
        public List<FontFallbacks> fallbacks = new List<FontFallbacks>();
    }
    public List<FontFamily> fontFamilies = new List<FontFamily>();

}
