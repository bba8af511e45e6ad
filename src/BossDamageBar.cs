using UnityEngine;
using UnityEngine.UI;

public class BossDamageBar : MonoBehaviour
{
    public FinalBoss bossTotalDamage;
    public Image fillimage;
    private Slider slider;
    public FinalBoss bossCurrentHealth;
    /// <summary>
    /// Starts at 200 in Start, then is replaced every frame by the converted value below.
    /// </summary>
    public int bossHealth;
    // Start is called before the first frame update
    void Start()
    {
        slider = GetComponent<Slider>();
        bossHealth = 200;

    }

    // Update is called once per frame
    void Update()
    {
        // The slider shows the boss's total damage, not its remaining health.
        var fillValue = bossTotalDamage.bossTotalDamage;
        slider.value = fillValue;
        // The cast gives a bool, which converts to 0 or 1, so the bar destroys itself on any frame
        // where that value is false.
        bossHealth = System.Convert.ToInt32((bool)bossCurrentHealth);
        if (bossHealth == 0)
        {
            Destroy(gameObject);
        }
    }
}
