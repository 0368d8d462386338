using UnityEngine;

public enum VungleAdOrientation {
	AutoRotate = 0,
	MatchVideo
}

/// <summary>
/// None is -1 and means no gender is given.
/// </summary>
public enum VungleGender {
	None = -1,
	Male = 0,
	Female = 1
}
