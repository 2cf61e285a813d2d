/*
 * Randomizes one grass instance at startup: a scale biased toward small, a short horizontal nudge,
 * a raycast drop onto the floor with a tilt to match its surface, a random spin about its up axis,
 * and a slight color tint on two child renderers. The scale chosen first also sets how far the
 * grass floats above the floor.
 */
using UnityEngine;

public class GrassInit : MonoBehaviour
{

  private const float minGrassScale = 3;
  private const float maxGrassScale = 8;

  private const float twoPie = Mathf.PI * 2;

  private const float randomPositionOffset = 0.4f;

  private const float rayOffset = 4;
  private const float rayRange = 8;
  private const float hovering = 0.058f;

  private const float minRedMultiplier = 0.95f;
  private const float maxRedMultiplier = 1.05f;
  private const float minGreenMultiplier = 0.90f;
  private const float maxGreenMultiplier = 1.10f;
  private const float minBlueMultiplier = 0.95f;
  private const float maxBlueMultiplier = 1.05f;
  private const float minBrightness = 0.98f;
  private const float maxBrightness = 1.02f;

  private MaterialPropertyBlock block;
  private int colorID;

  // Start is called before the first frame update
  void Start()
  {
    // Randomize the size of the grass
    float randomX = Random.Range(0f, 1f);
    // Cubing keeps the 0..1 range but pushes most values toward 0, so small grass is far more
    // common than large.
    randomX = randomX * randomX * randomX;
    // Maps 0..1 onto minGrassScale..maxGrassScale (3..8). For example, 0.5
    // cubed is 0.125, which gives a scale of 3.625.
    randomX = (randomX * (maxGrassScale - minGrassScale)) + minGrassScale;
    transform.localScale = new Vector3(randomX, randomX, randomX); 
    
    // Randomize the position of the grass
    float randomAngle = Random.Range(0f, twoPie);
    float randomMagnitude = Random.Range(0f, 1f);
    // Squaring skews the offset toward the original spot, and the horizontal shift is at most 0.4
    // units.
    randomMagnitude = randomMagnitude * randomMagnitude * randomPositionOffset;

    Vector3 newPosition = new Vector3(Mathf.Sin(randomAngle), 0, Mathf.Cos(randomAngle)) * randomMagnitude; 
    transform.position += newPosition;
    
    // Align to the ground and randomize rotation
    LayerMask mask = 1 << LayerMask.NameToLayer("Floor");
    QueryTriggerInteraction interaction = QueryTriggerInteraction.Ignore;
    RaycastHit hit;
    // The ray starts 4 units above the shifted position and reaches 8, so it finds a floor up to 4
    // units above or below; with no hit the grass keeps its offset position and current tilt.
    Vector3 target = new Vector3(transform.position.x, transform.position.y + rayOffset, transform.position.z);
    if (Physics.Raycast(target, Vector3.down, out hit, rayRange, mask, interaction))
    {
      // The lift grows with size: at scale 3.625 it is 0.058 × 3.625 ≈ 0.21 along the normal.
      Vector3 upOffset = hit.normal * hovering * randomX;
      transform.position = hit.point + upOffset;
      transform.up = hit.normal;
    }
    // The spin runs after the alignment, so it turns about the surface normal rather than world
    // up.
    float randomRotation = Random.Range(0f, 360f);
    transform.Rotate(0, randomRotation, 0);

    float randomR = Random.Range(minRedMultiplier, maxRedMultiplier);
    float randomG = Random.Range(minGreenMultiplier, maxGreenMultiplier);
    float randomB = Random.Range(minBlueMultiplier, maxBlueMultiplier);
    float randomContrast = Random.Range(minBrightness, maxBrightness);
    Color newColor = new Color(randomContrast * randomR, randomContrast * randomG, randomContrast * randomB);
    // A property block sets _Color per instance without changing the shared material; child 0 and
    // child 1 must both exist and contain a Renderer.
    block = new MaterialPropertyBlock();
    colorID = Shader.PropertyToID("_Color");
    block.SetColor(colorID, newColor);
    transform.GetChild(0).GetComponentInChildren<Renderer>().SetPropertyBlock(block);
    transform.GetChild(1).GetComponentInChildren<Renderer>().SetPropertyBlock(block);
  }
}
