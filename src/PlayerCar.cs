using UnityEngine;

//a car in the showroom with the informations shown in the panel
public class PlayerCar : MonoBehaviour
{
    public string Name;
    public float Speed;
    public float Brake;
    public float Acceleration;
    //price 0 is a free car
    public int Price;
    public int TurboPrice;
}
