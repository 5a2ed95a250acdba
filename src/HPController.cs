using UnityEngine;

/// <summary>
/// Health of the player, enemies and bosses. Other scripts read hp and take damage off it, either
/// directly or through Damage.
/// </summary>
public class HPController : MonoBehaviour
{
    public float hp;
    public float hpMax;

    private void Start()
    {
        // 難易度を参考に、プレイヤーの最大HPを変更する
        if (gameObject.tag == "Player")
        {
            // Same table HPUI reads, so the bar fills exactly at full health.
            switch (SettingData.difficulty)
            {
                case 0:
                    hpMax = 200;
                    break;
                case 1:
                    hpMax = 100;
                    break;
                case 2:
                    hpMax = 50;
                    break;
            }
        }

        hp = hpMax;
    }

    public void Damage(float damage)
    {
        hp -= damage;
    }
}
