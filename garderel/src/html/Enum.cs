/*
 * Alignment, text effect and font style options for the html layout, plus integer effect id
 * constants in a separate res namespace.
 */
using System;

namespace html
{
    public enum HTHoriAlign
    {
        Left,
        Center,
        Right,
        Justify
    }

    public enum HTTextEffect
    {
        None,
        Shadow,
        Outline
    }

    /// <summary>
    /// Flags lets styles combine: Bold | Italic is 3, and Normal, 0, means no style bit is set.
    /// </summary>
    [Flags]
    public enum HTFontStyle
    {
        Normal = 0,
        Bold = 1 << 0,
        Italic = 1 << 1,
        Underline = 1 << 2,
        Strike = 1 << 3
    }

    public enum HTVertAlign
    {
        VCenter,
        VTop,
        VBottom
    }

}

namespace res {
    /// <summary>
    /// Constant effect ids for Pvp and D3 effects, usable as switch case labels.
    /// </summary>
    public struct FX{
        public const int Pvp_Finish = 100053;
        public const int Pvp_Replaced = 100054;

        
        public const int D3_SelectValid = 102003;
        public const int D3_SelectInvalid = 102004;
        public const int D3_SkillGet = 102005;
        public const int D3_SkillHave = 102006;
        public const int D3_SkillNone = 102007;
        public const int D3_SkillMove = 102008;
        public const int D3_Prepared = 102009;
        public const int D3_SkillArrow = 102010;

    }
}
