/*
 * Renders a camera once into a temporary render texture and copies a region of the result into a
 * new Texture2D. The camera's target and the active render texture are restored afterwards.
 */
using UnityEngine;

public static class CameraSnapshot
{
    public static Texture2D RenderToTexture( this Camera aCamera, int aTextureWidth, int aTextureHeight, TextureFormat aTextureFormat = TextureFormat.RGB24 )
    {
        // Both targets are saved so the caller's rendering setup is left as it was found.
        RenderTexture savedTargetTexture = aCamera.targetTexture;
        RenderTexture savedRenderTexture = RenderTexture.active;

        // The temporary texture has a depth buffer, so the camera's geometry is depth tested.
        RenderTexture grabTexture = RenderTexture.GetTemporary( aCamera.pixelWidth, aCamera.pixelHeight, 24 );
        aCamera.targetTexture = grabTexture;
        RenderTexture.active = grabTexture;

        aCamera.Render();

        Texture2D destTexture = new Texture2D( aTextureWidth, aTextureHeight, aTextureFormat, false );
        // ReadPixels copies from RenderTexture.active, starting at its bottom-left corner, so the
        // requested size is cut from the camera-sized grab.
        destTexture.ReadPixels( new Rect(0,0,aTextureWidth, aTextureHeight) , 0, 0 );
        // Passing true as the second argument drops the CPU-side copy, so the returned texture can
        // no longer be read with GetPixels.
        destTexture.Apply( false, true );

        // Targets are restored before the release so neither the camera nor RenderTexture.active
        // keeps pointing at the freed temporary.
        aCamera.targetTexture = savedTargetTexture;
        RenderTexture.active = savedRenderTexture;

        RenderTexture.ReleaseTemporary( grabTexture );
        return destTexture;
    }
}
