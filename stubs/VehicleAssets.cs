// Stand-ins for the car-physics and traffic assets: RCC_CarControllerV3 holds the player's
// steering input, which the host feeds; TSTrafficSpawner holds how much traffic to spawn.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public float steerInput;
}

public class TSTrafficSpawner : MonoBehaviour
{
    public int Amount;
    public int totalAmountOfCars;
}
