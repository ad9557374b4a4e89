/*
 * Arrow that removes itself after three seconds, on touching a Boundary-tagged object, or after
 * passing its attack value and flags to a MonsterController it hits.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour
{
    public bool ice;
    public bool drug;
    public int arrowAttack = 50;
    void Start()
    {
        Destroy(gameObject, 3);
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.CompareTag("Boundary"))
        {
            Destroy(gameObject);
        }
        else
        {

            MonsterController mc = collision.transform.GetComponent<MonsterController>();
            // A hit on anything that is neither a Boundary nor carries a MonsterController leaves
            // the arrow in play.
            if (mc != null)
            {
                mc.Attacked(arrowAttack,ice,drug);
                Destroy(gameObject);
            }
        }
    }
}
