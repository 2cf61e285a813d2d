/*
 * Drives a ring-shaped energy display. Rings fill to show the energy collected and the energy a
 * nearby temple asks for, and the whole widget springs between two scales as the player enters or
 * leaves a temple. Temple state arrives through onRaised, pickups arrive through AddEnergy, and
 * Buy spends the required amount. Those entry points only set fields and clear colorSet or
 * scalingComplete. Update then does the work: it redraws the rings once per change, steps the
 * scale animation, pulses the required rings' alpha near a temple, and raises a light-shield level
 * whenever the collected amount changes.
 */
using UnityEngine.UI;
using UnityEngine;
using Traces;


public class EnergyRequiredDisplay : EventListener<RequiredEnergyArgs>
{
    private RectTransform rectTransformComponent;
    [SerializeField]
    private GameEvent spendEnergyEvent;
    [SerializeField]
    private Image acquiredEnergyRing1;
    [SerializeField]
    private Image acquiredEnergyRing2;
    [SerializeField]
    private Image acquiredEnergyRing3;
    [SerializeField]
    private Image acquiredEnergyRing4;
    [SerializeField]
    private Image recuiredEnergyRing1;
    [SerializeField]
    private Image recuiredEnergyRing2;
    [SerializeField]
    private Image recuiredEnergyRing3;
    [SerializeField]
    private bool nearTemple;
    [SerializeField]
    private int energyRequired;
    [SerializeField]
    private Color colorAvailable;
    [SerializeField]
    private Color colorUnavailable;
    
    
    /// <summary>
    /// Dirty flag: while false, the next Update recomputes every ring fill and colour, then sets it
    /// back to true.
    /// </summary>
    private bool colorSet;
    [SerializeField]
    private float alphaFadeSpeed;
    [SerializeField]
    private float minAlpha;
    [SerializeField]
    private float maxAlpha;
    private float twoPi = 2 * Mathf.PI;
    /// <summary>
    /// Phase of the alpha pulse in radians; Update keeps it within one turn.
    /// </summary>
    private float alphaProgress;
    
    
    [SerializeField]
    private float imageScaleDefault;
    [SerializeField]
    private float imageScaleNearTemple;
    [SerializeField]
    private float scaleAcceleration;
    [SerializeField]
    private float scaleSpeedDrag;
    [SerializeField]
    private float scaleSpeedDecreaseMax;
    [SerializeField]
    private float targetScale;
    private float currentScale;
    /// <summary>
    /// Stops the scale animation until TempleCollisionEnter or TempleCollisionExit clears it.
    /// </summary>
    private bool scalingComplete = true;
    private float scaleSpeed;
    [SerializeField]
    private float distanceMultiplier = -140;
    [SerializeField]
    private int energyAcquired = -1;
    [SerializeField] private GameEvent lightShield;
    /// <summary>
    /// Last amount announced on lightShield. It starts at 0 while energyAcquired starts at -1, so
    /// the first Update raises a status of 0.
    /// </summary>
    private int energyAcquiredStatus = 0;

    
    [SerializeField] private GameObject shieldUI;
    
    // Start is called before the first frame update
    void Start()
    {
        rectTransformComponent = GetComponent<RectTransform>();
        // The animation starts from the scale set in the scene, with the target equal to it, so
        // nothing moves yet.
        currentScale = rectTransformComponent.localScale.x;
        targetScale = currentScale;
    }

    // Update is called once per frame
    void Update()
    {
        // Evaluated before the redraw below. After a temple exit energyRequired is 0, so any
        // non-negative amount counts as enough.
        bool enoughEnergy = energyAcquired >= energyRequired;
        if (energyAcquired == -1)
        {
            shieldUI.SetActive(false);
        }
        
        // Spring-like step toward targetScale: velocity grows toward the target each frame, is
        // floored at scaleSpeedDecreaseMax, and is then damped by a factor that shrinks with the
        // distance.
        if (!scalingComplete)
        {
            if (currentScale < targetScale)
            {
                scaleSpeed += scaleAcceleration;
            }
            else
            {
                scaleSpeed -= scaleAcceleration;    
            }
            
            currentScale += scaleSpeed;
            
            if (scaleSpeed < scaleSpeedDecreaseMax)
            {
                scaleSpeed = scaleSpeedDecreaseMax;
            }

            float distanceFromTarget = Mathf.Abs(currentScale - targetScale);
            // The damping factor is distance * drag + drag, clamped to [0, 1]. With drag 0.5, a
            // distance of 0.2 keeps 60% of the speed, and at a distance of 1 or more no speed is
            // removed.
            scaleSpeed *= Mathf.Max(Mathf.Min(distanceFromTarget * scaleSpeedDrag + scaleSpeedDrag, 1), 0);

            // Snaps to the target once both the remaining distance and the speed are within two
            // acceleration steps, which ends the animation.
            if (distanceFromTarget <= scaleAcceleration * 2 && Mathf.Abs(scaleSpeed) < scaleAcceleration * 2)
            {
                currentScale = targetScale;
                scaleSpeed = 0;
                scalingComplete = true;
            }
            
            rectTransformComponent.localScale = new Vector3(currentScale, currentScale, currentScale);
            // Position follows scale, so the widget slides while it grows or shrinks.
            rectTransformComponent.anchoredPosition = new Vector2(rectTransformComponent.anchoredPosition.x, currentScale * distanceMultiplier);
        }
        
        
        if (!colorSet)
        {
            // Each ring covers one band of the amount: ring 1 the first unit, ring 2 units 1 to 4
            // in thirds, and ring 3 units 4 to 10 in sixths. For 6 energy this gives 1, 1 and (6 -
            // 4) * 0.1667 ≈ 0.33. Image.fillAmount clamps negative results to 0.
            acquiredEnergyRing1.fillAmount = energyAcquired >= 1 ? 1f : 0f;
            acquiredEnergyRing2.fillAmount = (energyAcquired >= 4 ? 1f : (energyAcquired - 1) * 0.3333f);
            acquiredEnergyRing3.fillAmount = (energyAcquired >= 10 ? 1f : (energyAcquired - 4) * 0.1667f);
            // Ring 4 shows the share above 10 out of the whole amount: 15 energy fills (15 - 10) /
            // 15 ≈ 0.33.
            acquiredEnergyRing4.fillAmount = energyAcquired > 10 ? (float)(energyAcquired - 10) / energyAcquired : 0f;
            
            // The required rings use the same bands but have no fourth ring.
            recuiredEnergyRing1.fillAmount = energyRequired >= 1 ? 1f : 0f;
            recuiredEnergyRing2.fillAmount = (energyRequired >= 4 ? 1f : (energyRequired - 1) * 0.3333f);
            recuiredEnergyRing3.fillAmount = (energyRequired >= 10 ? 1f : (energyRequired - 4) * 0.1667f);


            // The colour tells whether the collected amount already covers the price.
            if (enoughEnergy)
            {
                recuiredEnergyRing1.color = colorAvailable;
                recuiredEnergyRing2.color = colorAvailable;
                recuiredEnergyRing3.color = colorAvailable;
            }
            else
            {
                recuiredEnergyRing1.color = colorUnavailable;
                recuiredEnergyRing2.color = colorUnavailable;
                recuiredEnergyRing3.color = colorUnavailable;
            }
            
            colorSet = true;
        }
        
        // Near a temple the required rings pulse. The phase advances by alphaFadeSpeed once per
        // frame and wraps at 2π.
        if (nearTemple)
        {
            alphaProgress += alphaFadeSpeed;
            if (alphaProgress > twoPi)
            {
                alphaProgress -= twoPi;
            }

            // Maps the sine from [-1, 1] to [0, 1] and then to [minAlpha, maxAlpha]. For example,
            // a sine of 0 with alphas 0.2 and 1 gives 0.6.
            float sinusWave = Mathf.Sin(alphaProgress) * 0.5f + 0.5f;
            sinusWave = sinusWave * (maxAlpha - minAlpha) + minAlpha;
            // RGB is taken from ring 1, so the available or unavailable colour chosen above is
            // kept and only alpha changes.
            Color newColor = new Color(recuiredEnergyRing1.color.r, recuiredEnergyRing1.color.g, recuiredEnergyRing1.color.b, sinusWave);
            recuiredEnergyRing1.color = newColor;
            recuiredEnergyRing2.color = newColor;
            recuiredEnergyRing3.color = newColor;
        }

        // The shield level uses the ring thresholds: below 1 gives 0, 1 to 3 gives 1, 4 to 9 gives
        // 2, and 10 or more gives 3. It is raised only when the amount differs from the last
        // announced one.
        if (energyAcquired != energyAcquiredStatus)
        {
            energyAcquiredStatus = energyAcquired;
            int lightShieldStatus = 0;
                
            if (energyAcquiredStatus < 1)
            {
                lightShieldStatus = 0;
            } else if (energyAcquiredStatus < 4)
            {
                lightShieldStatus = 1;
            } else if (energyAcquiredStatus < 10)
            {
                lightShieldStatus = 2;
            }
            else
            {
                lightShieldStatus = 3;
            }
            
            lightShield.Raise(new LightShieldArgs(lightShieldStatus));
        }
    }

    /// <summary>
    /// A required energy of -1 signals leaving the temple; any other value is the temple's price.
    /// </summary>
    protected override void onRaised(RequiredEnergyArgs args)
    {
        if (args.requiredEnergy == -1)
        {
            TempleCollisionExit();
        }
        else
        {
            TempleCollisionEnter(args.requiredEnergy);
        }
    }

    /// <summary>
    /// Starts growing toward the near-temple scale and forces a redraw with the new price.
    /// </summary>
    public void TempleCollisionEnter(int energyRequiredArg)
    {
        energyRequired = energyRequiredArg;
        nearTemple = true;
        targetScale = imageScaleNearTemple;
        scalingComplete = false;
        colorSet = false;
    }

    /// <summary>
    /// Setting the price to 0 empties the required rings and turns them to the available colour;
    /// the widget shrinks back to the default scale.
    /// </summary>
    public void TempleCollisionExit()
    {
        energyRequired = 0;
        nearTemple = false; 
        targetScale = imageScaleDefault;
        scalingComplete = false;
        colorSet = false;
    }

    public void AddEnergy(int energy)
    {
        // A target of zero falls back to the default scale.
        if (targetScale == 0)
        {
            targetScale = imageScaleDefault;
        }

        // The first pickup leaves the -1 state and shows the shield UI.
        if (energyAcquired == -1)
        {
            energyAcquired = 0;
            shieldUI.SetActive(true);
        }
        energyAcquired += energy;
        colorSet = false;
    }

    public void Buy()
    {
        // Spends only when enough energy is held; otherwise nothing changes and no event is
        // raised. On success the temple state is cleared before SpendEnergy is raised.
        if (energyAcquired >= energyRequired)
        {
            energyAcquired -= energyRequired;
            TempleCollisionExit();
            spendEnergyEvent.Raise(new SpendEnergy());
        }
    }

    public int GetEnergy()
    {
        return energyAcquired;
    }

    public void SetEnergy(int energyNumber)
    {
        // -1 is accepted here and returns the display to the hidden-shield state on the next
        // Update.
        energyAcquired = energyNumber;
        colorSet = false;
        if (energyAcquired != -1)
        {
            shieldUI.SetActive(true);
        }
    }
}
