using UnityEngine;

public class Plane : MonoBehaviour
{
    public static Plane Instance;

    public float currentShakeAmount;
    public bool isShake;

    public float shakeScale = 0.02f;
    public float decreaseFactor = 10f;

    private Vector3 originalPos;

    void Awake()
    {
        Instance = this;
        originalPos = transform.position;
    }

    void Update()
    {
        if (!isShake)
            return;

        if (currentShakeAmount > 0)
        {
            Vector3 offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0);
            transform.position = originalPos + offset * currentShakeAmount * shakeScale;
            currentShakeAmount -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            currentShakeAmount = 0;
            transform.position = originalPos;
            isShake = false;
        }
    }
}
