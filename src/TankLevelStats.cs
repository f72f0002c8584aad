/*
 * Plain component holding one level's health, speed, damage, fire rate and upgrade price.
 */
using UnityEngine;
using RENLEZA;

public class TankLevelStats : MonoBehaviour
{        
    public int health;
    public int speed;
    public int damage;
    public int fireRate;
    public int upgradePrice;
}
