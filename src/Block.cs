/*
 * Gives each map tile a random look when it starts and decides what an arrow does on contact.
 * Bounce blocks drop the arrow, other blocks hold it, and void arrows are ignored.
 */
using UnityEngine;

public class Block : MonoBehaviour, ArrowHit
{
    public BlockType type;

    void Start()
    {
        // Variants are found by swapping every '1' in the sprite name for '2' or '3', so "tile1"
        // looks for "tile2" and "tile3".
        string name = "Sprites/Map/Tiles/" + GetComponent<SpriteRenderer>().sprite.name;

        Sprite alt1 = Resources.Load<Sprite>(name.Replace('1', '2'));
        Sprite alt2 = Resources.Load<Sprite>(name.Replace('1', '3'));

        float random = Random.value;

        // With both variants present, each of the three looks has a one in three chance, since a
        // roll of 2/3 or more keeps the original. With only one variant, the split is even.
        if (alt2 != null && alt1 != null)
        {
            if (random < 1f / 3f)
            {
                GetComponent<SpriteRenderer>().sprite = alt1;
            }
            else if (random < 2f / 3f)
            {
                GetComponent<SpriteRenderer>().sprite = alt2;
            }
        }
        else if (alt1 != null)
        {
            if (random < 0.5f)
            {
                GetComponent<SpriteRenderer>().sprite = alt1;
            }
        }
        else if (alt2 != null && random < 0.5f)
        {
            GetComponent<SpriteRenderer>().sprite = alt2;
        }

        // Half of the tiles whose sprite name contains this text get a grass child 0.25 units up,
        // with a random height scale from 0.5 to 1.
        if (name.Contains("grama") && Random.value > 0.5f)
        {
            GameObject grass = Instantiate(Resources.Load<GameObject>("Prefabs/Grass"), transform);

            grass.transform.localPosition = new Vector3(0, 0.25f, 0);
            grass.transform.localScale = new Vector3(1, Random.Range(0.5f, 1f), 0);
        }
    }

    public void Hit(Arrow arrow, RaycastHit2D hit)
    {
        if (arrow.type == "void")
            return;

        if (type == BlockType.Bounce)
            arrow.dropArrow();
        else
        {
            arrow.FixArrow(transform, true, hit);
        }
    }

    public void Pass(Arrow arrow, RaycastHit2D hit)
    {
        return;
    }
}
