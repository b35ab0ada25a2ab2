using UnityEngine;
using System.Linq;

public class Test : MonoBehaviour {


	// Use this for initialization
	void Start () {

        for (int i = 0; i < 2000; i++)
        {
            // Logs 2000 samples of round(3 * 0.25^u) for u uniform in 0 to 10. The result is at
            // most 3 and mostly 0.
            Debug.Log(Mathf.RoundToInt((Mathf.Pow(0.25f, UnityEngine.Random.Range(0f,10f))*3)));
        }

    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Marsaglia polar method: draws a point in the unit disc and returns one standard normal
    /// sample.
    /// </summary>
    public static float NextGaussianDouble()
    {
        float v, factor, s, x;
        do
        {
            x = 2 * UnityEngine.Random.Range(0f, 1f) - 1;
            v = 2 * UnityEngine.Random.Range(0f, 1f) - 1;
            s = x * x + v * v;
        } while (s >= 1);

        factor = Mathf.Sqrt(-2 * Mathf.Log(s) / s);
        return x * factor;
    }

    /// <summary>
    /// Box-Muller transform scaled to the given mean and standard deviation; only the cosine half
    /// is used.
    /// </summary>
    public static double SampleGaussian(System.Random random, float mean, float stddev)
    {
        // The method requires sampling from a uniform random of (0,1]
        // but Random.NextDouble() returns a sample of [0,1).
        float x1 = (float)(1.0 - random.NextDouble());
        float x2 = (float)(1.0 - random.NextDouble());

        float y1 = Mathf.Sqrt(-2.0f * Mathf.Log(x1)) * Mathf.Cos(2.0f * Mathf.PI * x2);
        return y1 * stddev + mean;
    }
}
