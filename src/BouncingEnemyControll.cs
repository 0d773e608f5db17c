/*
 * Exposes bounciness and friction settings from 0 to 10 for a round enemy and caches its
 * CircleCollider2D; RequireComponent adds the circle collider and sprite renderer when they are
 * missing.
 */
using UnityEngine;
using System;



[RequireComponent(typeof(CircleCollider2D), typeof(SpriteRenderer))]
public class BouncingEnemyControll : MonoBehaviour
{
    [SerializeField]
    [Range(0, 10)]
    [Tooltip("прыгучесть")]
    private float _bounciness;

    [Range(0, 10)]
    [Space(4)]
    [Header("Настройки материала")]
    [Tooltip("трение")]
    [SerializeField]
    private float _friction = 0.4f;

    private CircleCollider2D _collider2d;

    private void Awake()
    {
        _collider2d = GetComponent<CircleCollider2D>();
    }

    private void Start()
    {
    }

    [Obsolete]
    public void SetBounciness(float newBounciness)
    {
    }
}
