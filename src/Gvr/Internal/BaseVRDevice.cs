using System;
using UnityEngine;


namespace Gvr.Internal {
	/// <summary>
	/// VR device abstraction. The current device is accessible by calling 'BaseVRDevice.GetDevice()'.
	/// </summary>
	public abstract class BaseVRDevice {
		protected MutablePose3D headPose = new MutablePose3D();
		public bool backButtonPressed;
		public bool tilted;

		/// <summary>
		/// Throws until a device has been stored in the static slot.
		/// </summary>
		public static BaseVRDevice GetDevice() {
			if (device == null) {
				throw new InvalidOperationException("Unsupported device.");
			}
			return device;
		}

		public Pose3D GetHeadPose() {
			return headPose;
		}

		public abstract void Init();
		public abstract void UpdateState();

		/// <summary>
		/// Clears the slot only when this instance is the current device, so destroying an older
		/// device leaves the active one registered.
		/// </summary>
		public virtual void Destroy() {
			if (device == this) {
				device = null;
			}
		}

		private static BaseVRDevice device = null;
	}

}  // namespace Gvr.Internal
