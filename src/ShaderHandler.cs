/*
 * Applies effectMaterial to the camera's rendered image as a full-screen post effect.
 */
using UnityEngine;

public class ShaderHandler : MonoBehaviour
{
    public Material effectMaterial = null;
 
    private void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        Graphics.Blit(src,dest,effectMaterial);
    }
}
