/*
 * Starts fullscreen at a reduced resolution, then switches to chosen fractions of the startup
 * resolution.
 */
using UnityEngine;

public class ResolutionDownScaler : MonoBehaviour {

	/// <summary>
	/// Start uses numerator/denominator, so 3/4 of 1920x1080 gives 1440x810.
	/// </summary>
	public int numerator = 3;
	public int denominator = 4;
	public Vector2[] scales;

	int		defaultRes_width;
	int		defaultRes_height;

	// Use this for initialization
	void Start () {
		// デフォルト解像度を保存しておく
		defaultRes_width  = Screen.currentResolution.width;
		defaultRes_height = Screen.currentResolution.height;

		// 解像度を numerator / denominator にして、フルスクリーンで起動する
		Screen.SetResolution(Screen.currentResolution.width * numerator / denominator, Screen.currentResolution.height * numerator / denominator, true);
	}

    public void ChangeResolution(int index)
    {
        // Each scale is x/y as ints, multiplied before dividing, so (1,2) on 1920x1080 gives
        // 960x540.
        Screen.SetResolution(defaultRes_width * (int)scales[index].x / (int)scales[index].y , defaultRes_height * (int)scales[index].x / (int)scales[index].y, true);
    }
}
