/*
 * Captures the camera's render texture, shrinks it by bili and writes it as a PNG under
 * persistentDataPath/Hanzi, then starts recognition through api.Open.
 */
using UnityEngine;
using System.IO;

namespace SpringSpell
{
    public class SaveToPng : MonoBehaviour
    {
        public WebApiCon api;
        public Camera ca;
        public Texture inputTex;
        public int bili = 5;

        public void Save()
        {
            inputTex = ca.targetTexture;

            // The file is named after the texture, while WebApiCon reads Hanzi/Zi.png, so the
            // target texture must be named Zi.
            SaveRenderTextureToPNG(inputTex, Application.persistentDataPath + "/Hanzi", inputTex.name);

            api.Open();
        }


        public bool SaveRenderTextureToPNG(Texture inputTex, string contents, string pngName)
        {
            // Integer division by bili: a 1000 by 500 texture becomes a 200 by 100 PNG.
            RenderTexture temp = RenderTexture.GetTemporary(inputTex.width / bili, inputTex.height / bili, 0, RenderTextureFormat.ARGB32);
            Graphics.Blit(inputTex, temp);

            // temp is a RenderTexture, so this call picks the other overload instead of recursing.
            bool ret = SaveRenderTextureToPNG(temp, contents, pngName);

            RenderTexture.ReleaseTemporary(temp);

            return ret;

        }
        public bool SaveRenderTextureToPNG(RenderTexture rt, string contents, string pngName)
        {
            RenderTexture prev = RenderTexture.active;
            // ReadPixels copies from the active render texture, which is why rt is swapped in here
            // and the previous one is restored afterwards.
            RenderTexture.active = rt;
            Texture2D png = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
            png.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
            byte[] bytes = png.EncodeToPNG();
            if (!Directory.Exists(contents))
                Directory.CreateDirectory(contents);
            FileStream file = File.Open(contents + "/" + pngName + ".png", FileMode.Create);
            BinaryWriter writer = new BinaryWriter(file);
            writer.Write(bytes);
            file.Close();
            DestroyImmediate(png);
            png = null;
            RenderTexture.active = prev;

            return true;
        }
    }
}
