/*
 * Projectile subclass with an empty body; all behavior comes from Projectile.
 */
using UnityEngine;

public class Dart : Projectile
{

}
