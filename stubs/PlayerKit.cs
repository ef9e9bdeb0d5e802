// Stand-ins for the first-person player kit, the radar and the share plug-in that the scripts
// call: components with only the members that src/ uses. The kit's own play (walking, shooting,
// enemies) is not here; host/ sets its results through these members.
using UnityEngine;

public class FPSPlayer : MonoBehaviour
{
	public float hitPoints = 100;
}

public class SmoothMouseLook : MonoBehaviour { }

public class WeaponBehavior : MonoBehaviour
{
	public bool haveWeapon;
	public int bulletsLeft;
}

public class PlayerWeapons : MonoBehaviour
{
	public GameObject[] weaponOrder;

	// Run by the engine and again after a revive; the kit's weapon set-up is not in the stand-in.
	public void Start() { }
}

public class InputControl : MonoBehaviour
{
	public bool selectNextPress, selectWeap1Press;
}

public class RadarSystem : MonoBehaviour
{
	public bool Show = true;
}

public static class SocialNetworks
{
	// There is no share sheet here: prints what would be shared.
	public static void ShareURL(string title, string url) => Debug.Log("Share: " + title + " " + url);
}
