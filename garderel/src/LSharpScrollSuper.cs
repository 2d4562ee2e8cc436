/*
 * Scrolling list of script-driven item panels, adding no members of its own.
 */
using UnityEngine;
using Util.ILSharp;
using System.Linq.Expressions;
using System.Reflection.Emit;

public class LSharpScrollSuper : GuiScrollListSuper<LSharpItemPanel, LSharpItemPanel, object>
{
}
