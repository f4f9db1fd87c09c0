// Stand-in for UnityEngine (Unity is not rebuilt): TextAnchor, Font and RectOffset, the UnityEngine text and layout
// bits that UI code names. No glyphs are drawn or measured: a Font is a name.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0, UpperCenter = 1, UpperRight = 2,
        MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
        LowerLeft = 6, LowerCenter = 7, LowerRight = 8,
    }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public sealed class Font : Object
    {
        public Font() { name = string.Empty; }
        public Font(string name) { this.name = name; }

        public int fontSize => 0;
        public bool dynamic => true;
        public Material material { get; set; }

        /// <summary>
        /// HasCharacter is true for any character in this stub, while Unity reports whether the
        /// font actually contains it.
        /// </summary>
        public bool HasCharacter(char c) => true;
        public void RequestCharactersInTexture(string characters) { }
        public void RequestCharactersInTexture(string characters, int size) { }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }

        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname);
        /// <summary>
        /// This stub gives no names, while Unity lists the fonts installed on the operating system.
        /// </summary>
        public static string[] GetOSInstalledFontNames() => new string[0];
    }

    public class RectOffset
    {
        public RectOffset() { }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public int horizontal => left + right;
        public int vertical => top + bottom;

        public Rect Add(Rect rect) => new Rect(rect.x - left, rect.y - top, rect.width + horizontal, rect.height + vertical);
        public Rect Remove(Rect rect) => new Rect(rect.x + left, rect.y + top, rect.width - horizontal, rect.height - vertical);

        public override string ToString() => $"RectOffset (l:{left} r:{right} t:{top} b:{bottom})";
    }
}
