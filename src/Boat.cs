/*
 * Tracks a boat's repair level from zero up to MAXHEALTH, shows it as a colored "current/max"
 * label, and spawns copies of a resource template when the boat is hit. Repair raises the level by
 * heal, Damage lowers it and clamps it at zero, and each change goes through updateBoatText so the
 * label text and its color stay in step with health.
 */
using UnityEngine;

public class Boat : MonoBehaviour
{
    public GameObject resourceTemplate;
    public Player myPlayer;
    public int MAXHEALTH;
    public TextMesh boatHealthText;
    public GameObject glowPad;
    public GameObject ui;
    public bool broken = false;
    private int health = 1;
    private int heal = 1;

    private void Start()
    {
        // Start overrides any Inspector values, so the boat begins at 0 of 3.
        MAXHEALTH = 3;
        health = 0;
        broken = false;
        updateBoatText();
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    private void Update()
    {
        // Moves the UI object onto the boat every frame so the label follows it.
        ui.transform.position = gameObject.transform.position;
    }

    public void updateBoatText()
    {   
        print(MAXHEALTH);
        boatHealthText.text = string.Format("{0}/{1}",health, MAXHEALTH);
        ColorHealth();
    }

    public void Repair()
    {
        // Health is capped at MAXHEALTH, and at the cap the call only refreshes the label.
        if(health < MAXHEALTH)
        {
            health += heal;
        }
        updateBoatText();
    }

    private void ColorHealth()
    {
       // MAXHEALTH / 3 is integer division while MAXHEALTH / 1.5 is floating. Each band's lower
       // bound counts, so with MAXHEALTH 3 the bands are 0 red, 1 yellow, 2 and 3 green.
       if(health < (MAXHEALTH / 3))
        {
            boatHealthText.color = Color.red;
        } else if(health < (MAXHEALTH / 1.5) && health >= MAXHEALTH/3)
        {
            boatHealthText.color = Color.yellow;
        }
        else if (health >= (MAXHEALTH / 1.5) && health < MAXHEALTH)
        {
            boatHealthText.color = Color.green;
        }
        else if(health == MAXHEALTH)
        {
            boatHealthText.color = Color.green;
        }
        else
        {
            boatHealthText.color = Color.red;
        }
    }

    public bool Damage(int damage)
    {
        // A boat already at zero takes no damage and returns false, which DashCollide uses to skip
        // spawning a resource.
        if(health <= 0)
        {
            return false;
        }
        health -= damage;
        // Clamps at zero, so health 1 hit for 3 becomes 0 rather than -2.
        if (health < 0)
        {
            health = 0;
        }
        updateBoatText();
        return true;
    }

    public void PlayerHit()
    {
        // Drops one resource at the boat's own position without changing health.
        GameObject newObject = Instantiate(resourceTemplate);
        newObject.name = "Resource";
        newObject.tag = "Resource";
        newObject.transform.position = transform.position;
        newObject.transform.parent = null;
        newObject.SetActive(true);
    }

    public int getHealth()
    {
        return health;
    }

    public void setHealthToZero()
    {
        health = 0;
        updateBoatText();
    }

    public void DashCollide()
    {
        if (Damage(1))
        {
            // Each of X and Z grows by Random.Range(20, 360) / 200, which is 0.1 to 1.8 units and
            // always in the positive direction, with the height fixed at 1.
            Vector3 newDir = new Vector3(transform.position.x + Random.Range(20f, 360f) / 200f, 1, transform.position.z + Random.Range(20f, 360f) / 200f);
            GameObject newObject = Instantiate(resourceTemplate);
            newObject.name = "Resource";
            newObject.tag = "Resource";
            newObject.transform.position = newDir;
            newObject.transform.parent = null;
            newObject.SetActive(true);
        }
    }
}
