/*
 * Builds a 256 by 256 greyscale Perlin noise texture on Start and shows it in the assigned
 * RawImage, keeping a reference in noiseMap.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Traces
{
    public class NoiseTest : MonoBehaviour
    {
        public RawImage image;
        public Texture2D noiseMap;

        private Texture2D generateNoiseMap(int resolution)
        {
            Texture2D res = new Texture2D(resolution, resolution);

            for (float y = 0f; y < (resolution); y++)
            {
                for (float x = 0f; x < (resolution); x++)
                {
                    // Scaling by 5 spans five noise cells across the texture; for example, x = 128
                    // samples at 2.5.
                    var xSample = x / res.width * 5f;
                    var ySample = y / res.height * 5f;

                    var sample = Mathf.PerlinNoise(xSample, ySample);
                    // Logs every sample, which is 65,536 lines for a 256 texture.
                    Debug.Log(sample);
                    res.SetPixel((int)x, (int)y, new Color(sample, sample, sample, 1));
                }
            }

            res.Apply();

            return res;
        }

        // Start is called before the first frame update
        void Start()
        {
            noiseMap = generateNoiseMap(256);

            image.texture = noiseMap;
        }
    }
}
