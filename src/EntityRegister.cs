/*
 * At scene start, wraps this object's transform in a plain entity; if isPlayer is set it becomes
 * World.player and is left out of World.entities, otherwise it joins that list.
 */
using UnityEngine;


public class EntityRegister : MonoBehaviour
{
    public bool isPlayer;
    public bool flying;
    void Start()
    {
        Entity e = new Entity();
        e.MainTransform = transform;
        e.pos = e.MainTransform.position;
        e.isPlayer = isPlayer;
        e.flying = flying;
        if (isPlayer)
        { 
            World.player = e;
            return;
        }
        World.entities.Add(e);
    }
    // Update is called once per frame
    void Update()
    {

    }
}
