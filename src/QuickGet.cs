/*
 * Component whose only member is a private static StatCounter field.
 */
using UnityEngine;

public class QuickGet : MonoBehaviour {
	private static StatCounter bodyCounter;
	
}
