/*
 * Draws the sandstorm by blitting a custom shader over the frame, fed with a low-resolution noise
 * texture. Init finds the shader and fills the texture once. Each Render then rebuilds the texture
 * from its own previous pixels, shifting three noise layers by step pixels and sampling fresh
 * noise only where no source pixel exists. lastStart accumulates the shift and offsets the fresh
 * samples, and Release destroys the texture.
 */
using UnityEngine;

using UnityEngine.Rendering.PostProcessing;

namespace Traces.FX
{
    public sealed class SandstormPostRenderer : PostProcessEffectRenderer<SandstormPost>
    {
        /// <summary>
        /// Red holds one layer and green and blue hold two more, stored swapped, while alpha holds
        /// their thresholded maximum; generateNoiseMapDiff reads each layer back from the channel
        /// it was stored in.
        /// </summary>
        private Texture2D noise;
        private Vector2Int resolution;
        private Vector2 lastStart = new Vector2();
        /// <summary>
        /// Pixel offset per rendered frame, set to baseStep scaled by Intensity. At intensity 0.5
        /// it is (2.5, 2.5), and the int casts in the diff turn that into a 2-pixel shift.
        /// </summary>
        private Vector2 step = new Vector2(5, 5);
        private Vector2 baseStep = new Vector2(5, 5);

        private int yResolution = 128;

        private Shader stormShader;

        public override void Init()
        {

            stormShader = Shader.Find("Hidden/Traces/SandstormShader");

            // For a 1920x1080 screen the ratio is about 1.778, so the texture is (int)(128 *
            // 1.778) = 227 by 128 pixels.
            float ratio = ((float)Screen.width / Screen.height);
            resolution = new Vector2Int((int)(yResolution * ratio), yResolution);
            noise = new Texture2D(resolution.x, resolution.y);
            noise.SetPixels(generateNoiseMap(resolution, 100f, 2.2f)); 
            noise.Apply();
        }

        public override void Release()
        {
            // The noise texture made in Init goes with the renderer.
            Object.Destroy(noise);
        }

        public override void Render(PostProcessRenderContext context)
        {
            // At zero intensity nothing is drawn, and neither the texture nor lastStart advances.
            if(settings.Intensity > 0f)
            {
                step = baseStep * settings.Intensity;
                var sheet = context.propertySheets.Get(stormShader);

                sheet.properties.SetFloat("_radius", settings.Radius);

                noise.SetPixels(generateNoiseMapDiff(noise, 5f, 100f, settings.E));
                noise.Apply(false);


                lastStart += step;
                sheet.properties.SetTexture("_NoiseTex", noise);
                sheet.properties.SetColor("_baseColor", settings.HazeColor);
                sheet.properties.SetColor("_color1", settings.Color1);
                sheet.properties.SetColor("_color2", settings.SandColor1);
                sheet.properties.SetColor("_color3", settings.SandColor2);
                sheet.properties.SetFloat("_intensity", settings.Intensity);
                

                RuntimeUtilities.BlitFullscreenTriangle(context.command, context.source, context.destination, sheet);
            }

            
        }

        /// <summary>
        /// Sums Perlin samples, doubling the frequency and halving the weight for each octave. With
        /// 2 octaves the weights are 1 and 0.5, so the sum can reach about 1.5; with 8 octaves it
        /// approaches 2.
        /// </summary>
        private float octaveNoise(Vector2 position, float baseFrequency, int octaves)
        {
            float retVal = 0f;

            float i = 0f;
            float frequency = 1;
            float amp = 1;

            while (i < octaves)
            {
                float octaveFrequency = baseFrequency * frequency;
                float x = position.x * octaveFrequency;
                float y = position.y * octaveFrequency;

                retVal += Mathf.PerlinNoise(x, y) * amp;
                i++;
                frequency *= 2;
                amp /= 2;
            }

            return retVal;
        }

        /// <summary>
        /// Builds the first full texture from three layers: one sampled at the lastStart offset, a
        /// detail layer of 8 octaves at base frequency 5, and one sampled on coordinates mirrored
        /// from the far corner. Each channel, and alpha as the largest of the three, is zeroed at
        /// or below 0.1.
        /// </summary>
        private Color[] generateNoiseMap(Vector2Int resolution, float frequency, float e)
        {
            float cap = 0.1f;
            float baseFreq = 5f;

            Color[] pixels = new Color[resolution.y * resolution.x];        //Create temp color-array

            for (float y = 0f; y < (resolution.y); y++)
            {
                for (float x = 0f; x < (resolution.x); x++)
                {

                    float xCoord = x / resolution.x + lastStart.x;
                    float yCoord = y / resolution.y + lastStart.y;

                    var r = Mathf.Pow(octaveNoise(new Vector2(xCoord, yCoord), frequency, 2), e);

                    var g = Mathf.Pow(octaveNoise(new Vector2(x / resolution.x, yCoord), baseFreq, 8), 1f);

                    xCoord = (resolution.x - x) / resolution.x;
                    yCoord = (resolution.y - y) / resolution.y;

                    var b = Mathf.Pow(octaveNoise(new Vector2(xCoord, yCoord), frequency, 2), e);

                    float rv = r > cap ? r : 0;
                    float gv = b > cap ? b : 0;
                    float bv = g > cap ? g : 0;
                    float av = Mathf.Max(r, b, g);
                    av = av > cap ? av : 0;

                    pixels[(int)y * resolution.x + (int)x] = new Color(rv, gv, bv, av);
                }
            }

            return pixels;
        }

        /// <summary>
        /// lastPixels is a snapshot, so every copy reads the previous frame and never a value
        /// written during this pass.
        /// </summary>
        private Color[] generateNoiseMapDiff(Texture2D last, float baseFreq, float frequency, float e)
        {
            float cap = 0.1f;

            Color[] lastPixels = last.GetPixels();
            Color[] pixels = new Color[lastPixels.Length];

            for (float y = 0f; y < (last.height); y++)
            {
                for (float x = 0f; x < (last.width); x++)
                {

                    Vector2 coord = new Vector2(x / resolution.x + lastStart.x, y / resolution.y + lastStart.y);

                    float r;

                    // Red at (x, y) takes red from (x + step, y + step), so the layer slides
                    // toward the origin corner. The last step columns and rows have no source
                    // pixel and get fresh noise.
                    if (x < (last.width - step.x) && y < (last.height - step.y))       //fetch right side from the up-left corner
                    {
                        r = lastPixels[(int)(y + step.y) * last.width + (int)(x + step.x)].r;
                    }
                    else //Fetch new noise if on edge
                    {
                        r = Mathf.Pow(octaveNoise(coord, frequency, 2), e);
                    }

                    float b, g;
                    // Only rows above height - step.y copy, from step.y rows lower; with height
                    // 128 and step 5 that is rows 124 to 127. Every other row is resampled, with
                    // lastStart.y * 0.1 offsetting y.
                    if (y > last.height - step.y)     //Top
                    {
                        g = lastPixels[(int)(y - step.y) * last.width + (int)x].b;
                    }
                    else //Top layer
                    {
                        g = Mathf.Pow(octaveNoise(new Vector2(x / last.width, y / last.height - lastStart.y * 0.1f), baseFreq, 8), 1f);
                    }

                    // The mirrored layer at (x, y) takes its value from (x - step, y + step), read
                    // from green where it was stored. The left columns and the top rows get fresh
                    // noise instead.
                    if (x > step.x && y < last.height - step.y)    //Bot-right corner
                    {
                        b = lastPixels[(int)(y + step.y) * last.width + (int)(x - step.x)].g;
                    }
                    else //Bot layer, also left layer
                    {
                        coord = new Vector2(x / last.width - lastStart.x, y / last.height + lastStart.y);
                        b = Mathf.Pow(octaveNoise(coord, frequency, 2), e);
                    }

                    float rv = r > cap ? r : 0;
                    float gv = b > cap ? b : 0;
                    float bv = g > cap ? g : 0;
                    float av = Mathf.Max(r, b, g);
                    av = av > cap ? av : 0;

                    pixels[(int)y * last.width + (int)x] = new Color(rv, gv, bv, av);
                }
            }

            return pixels;
        }
    }
}
