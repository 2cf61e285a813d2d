using UnityEngine;

namespace Traces
{
	/// <summary>
	/// Listens for tilt input events and logs each tilt value, and caches a sibling GlideController
	/// at start.
	/// </summary>
	public class RedirectTiltInput : EventListener<TiltInputArgs>
	{
		GlideController glideController;

		void Start()
		{
			glideController = GetComponent<GlideController>();
		}

		protected override void onRaised(TiltInputArgs args)
		{
			Debug.Log(args.tiltInput);
		}
	}
}
