using System;
using UnityEngine;

namespace Traces
{
	/// <summary>
	/// Drives ring glow, a blink after an event, and silver or gold materials by upgrade level.
	/// </summary>
	public class Shield : EventListener
	{
		[SerializeField] private GameObject shield;                 // shield game object
		[SerializeField] private GameObject[] shieldRings;          // rings in shield game object
		[SerializeField] private Material silverMaterial;           // texture for silver shield pick up
		[SerializeField] private Material goldMaterial;             // texture for gold shield pick up
		/// <summary>
		/// 0 keeps the start materials, 1 is silver, 2 is gold.
		/// </summary>
		[Tooltip("Values between 0-2 to set texture")]
		[SerializeField] private int upgradeTexture;                // number for what texture to pick up

		private Renderer[] rends;                                   // rends array for getting renderers from the shieldRings
		private Renderer shieldRend;                                // renderer for the shield

		/// <summary>
		/// Steady glow for a lit ring.
		/// </summary>
		private float emissionPower = 15;                           // Shield intensity

		private int activeShieldLights;                             // how many lights on shield should be active
		private int currentTexture;                                 // which texture is used atm

		private bool blinkShield;                                   // to do a shield blink after movement disruption
		private float blinkShieldTime;                              // blink time

		// Awake, so a save restored before the first frame can change the texture
		void Awake()
		{
			rends = new Renderer[shieldRings.Length];
			//getting all the renderers from the shield rings...
			for (int i = 0; i < shieldRings.Length; i++)
			{
				rends[i] = shieldRings[i].GetComponent<Renderer>();
			}
			shieldRend = shield.GetComponent<Renderer>();
		}

		// Start is called before the first frame update
		void Start()
		{
			ChangeShieldTexture();

		}

		// Update is called once per frame
		void Update()
		{
			if (blinkShield)
			{
				// Time runs from 1 to 0 three times faster than real time, so a blink lasts about
				// a third of a second.
				blinkShieldTime -= Time.deltaTime * 3;  // to make this faster or slower
				for (int i = 0; i < shieldRings.Length; i++)
				{
					// Glow fades linearly, 375 at the start down to 0.
					rends[i].material.SetFloat("_emissionPower", blinkShieldTime * 375);
				}
				shieldRend.material.SetFloat("_emissionPower", blinkShieldTime * 375);
				// When the blink ends, rings return to their lit count and the main shield goes
				// dark.
				if (blinkShieldTime < 0f)
				{
					for (int i = 0; i < shieldRings.Length; i++)
					{
						if (activeShieldLights > i)
						{
							rends[i].material.SetFloat("_emissionPower", emissionPower);
						}
						else
						{
							rends[i].material.SetFloat("_emissionPower", 0);
						}
					}
					shieldRend.material.SetFloat("_emissionPower", 0);
					blinkShield = false;
				}
			}

		}

		public void UpgradeShield() // pass after trigger
		{
			// The level caps at 2, so further upgrades change nothing.
			if (upgradeTexture < 2)
			{
				upgradeTexture++;
				ChangeShieldTexture();
			}
		}
		/// <summary>
		/// Sets the eimssion power with how many lights that get enabled.
		/// Better if done with colliders with LightShieldArgs
		/// </summary>
		public void LightShield(EventArgs arg)
		{
			LightShieldArgs args = (LightShieldArgs)arg;
			activeShieldLights = args.Rings;
			// Rings below the count glow; the rest go dark.
			for (int i = 0; i < args.Rings; i++)
			{
				rends[i].material.SetFloat("_emissionPower", emissionPower);
			}
			// Counts down from 2, so at least three rings are expected; Rings of 3 skips this
			// loop.
			for (int i = 2; i >= args.Rings; i--)
			{
				rends[i].material.SetFloat("_emissionPower", 0);
			}
		}

		public void ChangeShieldTexture()
		{
			// Only swaps materials when the level changed; level 0 keeps the current materials.
			if (currentTexture != upgradeTexture)
			{
				currentTexture = upgradeTexture;
				if (currentTexture == 1)
				{
					for (int i = 0; i < shieldRings.Length; i++)
					{
						rends[i].material = silverMaterial;
					}
					shieldRend.material = silverMaterial;
				}
				else if (currentTexture == 2)
				{
					for (int i = 0; i < shieldRings.Length; i++)
					{
						rends[i].material = goldMaterial;
					}
					shieldRend.material = goldMaterial;
				}
			}
		}

		/// <summary>
		/// An event starts a blink at full time.
		/// </summary>
		protected override void onRaised()
		{
			blinkShield = true;
			blinkShieldTime = 1;
		}

		public int getTexture()
		{
			return upgradeTexture;
		}
		/// <summary>
		/// Used when loading a save, so the material follows the stored level.
		/// </summary>
		public void setTexture(int textureNumber)
		{
			upgradeTexture = textureNumber;
			ChangeShieldTexture();
		}
	}
}
