// Stand-in for the car-physics asset's RCC_Settings (Realistic Car Controller), written from the
// game's calls only; not the asset's code. A plain object holding the steering choice.
public class RCC_Settings
{
    private static RCC_Settings _instance;

    public static RCC_Settings instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new RCC_Settings();
            }

            return _instance;
        }
    }

    public bool useSteeringWheelForSteering;
    public bool useAccelerometerForSteering;
}
