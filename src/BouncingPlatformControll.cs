/*
 * Copies the inspector bounciness and friction onto the box collider's physics material once at
 * Start, first creating a material when none is assigned.
 */
using UnityEngine;
using System;



[RequireComponent(typeof(SpriteRenderer), typeof(BoxCollider2D))]
public class BouncingPlatformControll : MonoBehaviour
{
    [Tooltip("прыгучесть")]
    [Range(0, 10)]
    public float bounciness;

    [Range(0, 10)]
    [Space(4)]
    [Header("Настройки материала")]
    [Tooltip("трение")]
    public float friction = 0.4f;    

    private BoxCollider2D collider2d;

    private void Start()
    {
        collider2d = GetComponent<BoxCollider2D>();
        if (collider2d.sharedMaterial == null)
        {
            Debug.Log("Set default physics material 2d to 'Bouncing platform'");
            collider2d.sharedMaterial = new PhysicsMaterial2D("default_physics_material_2d");
        }
        // sharedMaterial is the material asset itself, so every collider using it gets these
        // values too.
        collider2d.sharedMaterial.bounciness = bounciness;
        collider2d.sharedMaterial.friction = friction;
    }
}
