/*
 * Shakes the camera from a trauma value between 0 and 1. Each frame, trauma cubed times Perlin
 * noise gives small rotation and translation offsets from the pose captured at Awake, and trauma
 * then decays linearly. Other code raises trauma through AddTrauma.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {

    public static CameraManager Instance { get; private set; }
    [Range(0, 1)] public float trauma;
    Quaternion baseRotation;
    Vector3 basePosition;

    const float TIME_SCALE = 4;

    const float MAX_ROTATION = 0.01f;
    const float MAX_TRANSLATION = 0.35f;

    const float TRAUMA_FALL_OFF = 1.5f;

	void Awake () {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
			trauma = 0;
			baseRotation = transform.rotation;
			basePosition = transform.localPosition;
		}
    }
	
	void Update () {
		CalculateScreenShake();
		if(trauma > 0) {
			// Decays by 1/1.5 per second, so full trauma drains in 1.5 seconds.
			trauma -= 1f / TRAUMA_FALL_OFF * Time.deltaTime;
			if(trauma < 0) {
				trauma = 0;
			}
		}
    }

	void CalculateScreenShake() {
		// Cubing damps small values: trauma 0.5 gives 0.125 of the maximum shake.
		float shake = Mathf.Pow(trauma, 3f);
		float yaw = MAX_ROTATION * shake * GetPerlinNoise(2);
		float pitch = MAX_ROTATION * shake * GetPerlinNoise(3);
		float roll = MAX_TRANSLATION * shake * GetPerlinNoise(4);
		float heave = MAX_TRANSLATION * shake * GetPerlinNoise(5);

		transform.rotation = baseRotation * new Quaternion(0, yaw, pitch, 1);
		transform.localPosition = basePosition + new Vector3(roll, heave, 0);
	}

	public float GetPerlinNoise(int _seedOffset) {
		return 2 * Mathf.Clamp01(Mathf.PerlinNoise(TIME_SCALE * (Time.time + _seedOffset), TIME_SCALE * (Time.time + _seedOffset))) - 1;
	}

	public static void AddTrauma(float _amount) {
		if(Instance == null) {
			return;
		}
		Instance.trauma = Mathf.Clamp01(Instance.trauma + _amount);
	}

}
