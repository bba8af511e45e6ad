using UnityEngine;
using UnityEngine.UI;

public class DamageBar : MonoBehaviour
{
    public Damage Damage;
    public Image fillimage;
    private Slider slider;
    // Start is called before the first frame update
    void Start()
    {
        slider = GetComponent<Slider>();
    }

    // Update is called once per frame
    void Update()
    {
        // The slider's range has to match maxDamage in the scene for the bar to fill fully at 100.
        float fillValue = Damage.currentDamage; /// assign fillValue to Damage.current value
        slider.value = fillValue;
    }
}
