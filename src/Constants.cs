/*
 * Gathers string constants for resource folders, a tag and layer names into nested classes, so
 * that other scripts, such as CameraVignette's default tag, use a single spelling.
 */
using UnityEngine;

public class Constants : MonoBehaviour
{
	public class ResourceFolders
	{
		public const string ObjectPools = "ObjectPools";
		public const string SharedParticles = "SharedParticles";
	}
	
	public class Tags
	{
		public const string UICamera = "UICamera";	
	}
	
	public class Layers
	{
		#region FOR_VIDYA_IDE_GENERATE_DO_NOT_CHANGE
		
		public const string UILayer = "UILayer";
		
		public const string Disabled = "Disabled";
		public const string DisabledUILayer = "DisabledUILayer";
		
		public const string CharlieTrigger = "CharlieTrigger";
		
		#endregion
	}
}
