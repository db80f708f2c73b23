/*
 * Serializable, Inspector-editable group holding a provisioning profile identifier and name plus
 * an automatic-signing flag.
 */
using UnityEngine;

namespace Daltara.Stickers {
    [System.Serializable]
	public class SigningSettings {
		
		[Tooltip("The UUID of the provisioning profile")]
		public string ProvisioningProfile;
		
		[Tooltip("The name of the provisioning profile")]
		public string ProvisioningProfileSpecifier;
		
		public bool AutomaticSigning;	
	}
}
