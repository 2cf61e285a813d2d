/*
 * Fades a decal by setting its material's _DepthBias from 0 at start down toward -1 as
 * countdownTime runs out, e.g. halfway gives -0.5; it then restores the original bias and timer
 * before handing the object to Recycle.
 */
using UnityEngine;
using Traces;

public class DecalFade : MonoBehaviour
{
    Renderer rend;
    [SerializeField] float countdownTime;
    float countdownTimer;
    float startBias;
    // Start is called before the first frame update
    void Start()
    {
        rend = GetComponent<Renderer>();
        startBias = rend.material.GetFloat("_DepthBias");
        countdownTimer = countdownTime;
    }

    // Update is called once per frame
    void Update()
    {
        countdownTimer -= Time.deltaTime;
        if (countdownTimer < 0) {
            rend.material.SetFloat("_DepthBias", startBias);
            countdownTimer = countdownTime;
            gameObject.Recycle();
            return;
        }
        rend.material.SetFloat("_DepthBias", -1 + countdownTimer / countdownTime);
    }
}
