/*
 * Keeps one bool per subtitle and per tutorial image, so callers can mark each as shown and check
 * it later. The set methods only turn a flag true, and the get methods read it back. The flags are
 * serialized fields on the handler itself, and getProperties registers that handler under one key,
 * so it needs no save or load hooks of its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Traces.SaveSystem
{
	/// <summary>
	/// Records which subtitles and tutorial images have been shown, so each can be checked before
	/// showing it again.
	/// </summary>
	public class UISaver : SavedDataHandler
	{

		/// <summary>
		/// Each value maps to one bool field below through both switches; a new value needs a field
		/// and a case in each switch, or setting it does nothing and reading it returns false.
		/// </summary>
		public enum SubtitleSave { 	ShieldPickup,
									EnergyShard,
									EnergyShardPickedUp,
									Sanctuary,
									FairyCircles,
									FairyCircleBoost,
									RuinRepair}
		/// <summary>
		/// Each value maps to one image field, read and written by setImageTrue and getImage.
		/// </summary>
		public enum ImageSave { Walk, ActivateSliding, DeactivateSliding, Sliding, GlideActivate }

		/// <summary>
		/// All flags start false, so nothing counts as shown until a set call marks it.
		/// </summary>
		[SerializeField]private bool shieldPickup;
		[SerializeField]private bool energyShard;
		[SerializeField]private bool energyShardPickedUp;
		[SerializeField]private bool sanctuary;
		[SerializeField]private bool fairyCircles;
		[SerializeField]private bool fairyCircleBoost;
		[SerializeField]private bool ruinRepair;

		[SerializeField]private bool walk;
		[SerializeField]private bool slideActivate;
		[SerializeField]private bool slideTilt;
		[SerializeField]private bool slideDeactivate;
		[SerializeField]private bool glideActivate;

		/// <summary>
		/// Flags are only ever set true here; no case clears them.
		/// </summary>
		public void setSubtitleTrue(SubtitleSave subtitle)
		{
			switch (subtitle)
			{
				case SubtitleSave.ShieldPickup:
					shieldPickup = true;
					break;
				case SubtitleSave.EnergyShard:
					energyShard = true;
					break;
				case SubtitleSave.EnergyShardPickedUp:
					energyShardPickedUp = true;
					break;
				case SubtitleSave.Sanctuary:
					sanctuary = true;
					break;
				case SubtitleSave.FairyCircles:
					fairyCircles = true;
					break;
				case SubtitleSave.FairyCircleBoost:
					fairyCircleBoost = true;
					break;
				case SubtitleSave.RuinRepair:
					ruinRepair = true;
					break;
			}
		}

		public bool getSubtitle(SubtitleSave subtitle)
		{
			// Starts false so a value with no case reads as not shown, matching getImage.
			bool getSub = false;
			switch (subtitle)
			{
				case SubtitleSave.ShieldPickup:
					getSub = shieldPickup; 
					break;
				case SubtitleSave.EnergyShard:
					getSub = energyShard;
					break;
				case SubtitleSave.EnergyShardPickedUp:
					getSub = energyShardPickedUp;
					break;
				case SubtitleSave.Sanctuary:
					getSub = sanctuary;
					break;
				case SubtitleSave.FairyCircles:
					getSub = fairyCircles;
					break;
				case SubtitleSave.FairyCircleBoost:
					getSub = fairyCircleBoost;
					break;
				case SubtitleSave.RuinRepair:
					getSub = ruinRepair;
					break;
			}
			return getSub;
		}

		/// <summary>
		/// Sliding maps to slideTilt, not to a field named after it.
		/// </summary>
		public void setImageTrue(ImageSave image)
		{
			switch (image)
			{
				case ImageSave.Walk:
					walk = true;
					break;
				case ImageSave.ActivateSliding:
					slideActivate = true;
					break;
				case ImageSave.DeactivateSliding:
					slideDeactivate = true;
					break;
				case ImageSave.Sliding:
					slideTilt = true;
					break;
				case ImageSave.GlideActivate:
					glideActivate = true;
					break;
			}
		}

		public bool getImage(ImageSave image)
		{
			// Unmatched values fall through to false.
			bool getImg = false;
			switch (image)
			{
				case ImageSave.Walk:
					getImg = walk;
					break;
				case ImageSave.ActivateSliding:
					getImg = slideActivate;
					break;
				case ImageSave.DeactivateSliding:
					getImg = slideDeactivate;
					break;
				case ImageSave.Sliding:
					getImg = slideTilt;
					break;
				case ImageSave.GlideActivate:
					getImg = glideActivate;
					break;
			}
			return getImg;
		}

		/// <summary>
		/// The key is a fixed string, not numbered as RuinSaver's is, so every UISaver would
		/// register under the same name.
		/// </summary>
		protected override IDictionary<string, object> getProperties()
		{
			return new Dictionary<string, object>
			{
				{ "UISaver", this }
			};
		}
	}
}
