using UnityEngine;

public class SetLightDir : MonoBehaviour
{
    public Transform Light;

    public Material mat;
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log(Light.up.normalized);
        // Start sends the light's up vector, but Update then sends the opposite of its forward
        // vector every frame.
        mat.SetVector("_LightDir", Light.up.normalized);
    }

    // Update is called once per frame
    void Update()
    {
        mat.SetVector("_LightDir", -Light.forward.normalized);
    }
}
