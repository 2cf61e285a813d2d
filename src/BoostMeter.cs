/*
 * Runs a timed cooldown display for one boost. While a timer counts down, the ring image grows in
 * scale and changes alpha at constant rates. When the timer reaches zero, the center light
 * switches on and the ring hides. Start begins the first cycle, Update advances it, ResetCooldown
 * restarts it after a boost is spent, and CooledDown reports readiness to callers.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostMeter : MonoBehaviour
{
    [SerializeField] private Image centerLightOn, centerLightOff, ring;

    private RectTransform rectTransformComponent;
    private float cooldownTimer;

    [SerializeField] private float cooldownTime = 5, startScale, endScale;
    private float currentScale, scaleSpeed;

    [SerializeField] private float startAlpha, endAlpha;
    private float currentAlpha, alphaSpeed;

    // Start is called before the first frame update
    void Start()
    {
        centerLightOn.enabled = false;
        centerLightOff.enabled = true;
        rectTransformComponent = ring.GetComponent<RectTransform>();
        currentScale = startScale;
        currentAlpha = startAlpha;
        cooldownTimer = cooldownTime;
        // The rates are chosen so both values arrive at their end values as the timer runs out;
        // for example, startScale 1, endScale 2 and cooldownTime 5 give 0.2 scale per second.
        scaleSpeed = (endScale - startScale) / cooldownTime;
        alphaSpeed = (endAlpha - startAlpha) / cooldownTime;
    }

    // Update is called once per frame
    void Update()
    {
        if (cooldownTimer > 0)
        {
            cooldownTimer -= Time.deltaTime;

            // Reaching 0, exactly or past it, switches the lights, as CooledDown then says true.
            if (cooldownTimer <= 0)
            {
                cooldownTimer = 0;
                centerLightOn.enabled = true;
                centerLightOff.enabled = false;
                ring.enabled = false;
            }
        }

        // The timer is checked again after the decrement, so the frame that reaches zero does not
        // grow or fade the now hidden ring.
        if (cooldownTimer > 0)
        {
            currentScale += scaleSpeed * Time.deltaTime;
            rectTransformComponent.localScale = new Vector3(currentScale, currentScale, currentScale);
            currentAlpha += alphaSpeed * Time.deltaTime; 
            ring.color = new Color(ring.color.r, ring.color.g, ring.color.b, currentAlpha);
        }
    }

    public void ResetCooldown()
    {
        cooldownTimer = cooldownTime;
        centerLightOn.enabled = false;
        centerLightOff.enabled = true;
        ring.enabled = true;
        currentScale = startScale;
        rectTransformComponent.localScale = new Vector3(currentScale, currentScale, currentScale);
        currentAlpha = startAlpha;
        ring.color = new Color(ring.color.r, ring.color.g, ring.color.b, currentAlpha);
    }

    public bool CooledDown()
    {
        return cooldownTimer <= 0;
    }
}
