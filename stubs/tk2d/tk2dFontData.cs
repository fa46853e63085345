// Stand-in for 2D Toolkit's tk2dFontData: a bitmap font that text meshes refer to; the glyphs are
// missing, so it holds nothing.
using UnityEngine;

public class tk2dFontData : MonoBehaviour
{
}
