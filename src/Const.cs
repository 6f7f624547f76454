/*
 * Game-wide constants: a gravity strength and a base server URL string.
 */
using UnityEngine;

public static class Const
{
    public const float gravity = 50f;
    public const string SERVER_URL = "https://s3-external-1.amazonaws.com/";
}
