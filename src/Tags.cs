/*
 * Tag strings to compare against GameObject tags; each value equals its field name.
 */
using UnityEngine;

public static class Tags
{
    public const string Block = "Block";
    public const string Ball = "Ball";
    public const string Snake = "Snake";

    public const string SnakeHead = "SnakeHead";
    public const string SnakeBall = "SnakeBall";

}
