// Stand-in for 2D Toolkit's tk2dSpriteFromTexture: shows a texture (a downloaded avatar) as a
// sprite. It keeps the texture; building the sprite mesh has nothing to do here.
using UnityEngine;

public class tk2dSpriteFromTexture : MonoBehaviour
{
    public Texture texture;

    public void ForceBuild()
    {
    }
}
