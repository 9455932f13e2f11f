/*
 * At scene start, wraps this object's transform in a goblin entity. It then gives the goblin the
 * animation and one material instance per renderer for light tinting, and adds it to
 * World.entities.
 */
using UnityEngine;


public class EntityGoblinRegister : MonoBehaviour
{
    public Animation optAnimation;
    public Renderer[] optMaterial;
    void Start()
    {
        EntityGoblin e = new EntityGoblin();
        e.MainTransform = transform;
        e.pos = e.MainTransform.position;
        e.start();
        e.animation = optAnimation;
        e.materials = new Material[optMaterial.Length];
        for (int i = 0; i < optMaterial.Length; i++) e.materials[i] = optMaterial[i].material;
        World.entities.Add(e);
    }
    void Update()
    {

    }
}
