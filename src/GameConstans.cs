/*
 * Key name for the best score; its value matches the constant's own name.
 */
using UnityEngine;

public static class GameConstans
{
    public const string KEY_BEST_SCORE = "KEY_BEST_SCORE";
}
