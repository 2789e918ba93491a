/*
 * A camera image effect that blurs by motion between frames. OnEnable turns on the depth texture
 * and seeds the previous view-projection matrix. Each rendered frame, the shader gets the blur
 * size, the previous frame's matrix and the inverse of the current matrix, and the current matrix
 * is then kept for the next frame. Without a usable shader the image is copied unchanged. A Camera
 * on the same object is needed.
 */
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
    #region 全局变量
    [Range(0.0f, 1.0f)]
    public float blurSize = 0.5f;
    private const string _BlurSize = "_BlurSize";
    private const string _PreViewMatrix = "_PreViewMatrix";
    private const string _CurViewInserseMatrix = "_CurViewInserseMatrix";

    private Matrix4x4 preViewMatrix;

    private Camera myCamera;
    public Camera MyCamera
    {
        get
        {
            if (null == myCamera)
            {
                myCamera = GetComponent<Camera>();
            }
            return myCamera;
        }
    }
    public Shader shader;

    private Material material;

    protected Material Material
    {
        get
        {
            // Re-checked on every access. A new material is made only when none exists or the
            // shader changed, and the result is null when the shader is missing or unsupported.
            material = CheckShaderAndCreatMat(shader, material);
            return material;
        }
    }
    #endregion

    #region 方法
    private Material CheckShaderAndCreatMat(Shader shader, Material material)
    {
        if (shader != null && shader.isSupported)
        {
            if (material == null || material.shader != shader)
            {
                material = new Material(shader)
                {
                    hideFlags = HideFlags.DontSave
                };
            }
            return material;
        }
        else
        {
            return null;
        }
    }
    #endregion

    #region 生命周期
    private void OnEnable()
    {
        MyCamera.depthTextureMode |= DepthTextureMode.Depth;

        // Seeding with the current matrix makes the first frame see no camera motion, so it does
        // not blur.
        preViewMatrix = MyCamera.projectionMatrix * MyCamera.worldToCameraMatrix;
    }

    private void OnDisable()
    {
        MyCamera.depthTextureMode &= ~DepthTextureMode.Depth;
    }
    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (Material)
        {
            Material.SetFloat(_BlurSize, blurSize);
            // This must come before the overwrite below. Otherwise the shader would get the
            // current matrix as "previous" and see no motion.
            Material.SetMatrix(_PreViewMatrix, preViewMatrix);
            Matrix4x4 curViewMatrix = MyCamera.projectionMatrix * MyCamera.worldToCameraMatrix;
            preViewMatrix = curViewMatrix;
            Material.SetMatrix(_CurViewInserseMatrix, curViewMatrix.inverse);
            Graphics.Blit(source, destination, Material);
        }
        else
        {
            Graphics.Blit(source, destination);
        }
    }
    #endregion 
}
