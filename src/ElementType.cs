/*
 * Three element kinds: FullBlock, BlockandBall and RandomBall, in declaration order.
 */
using UnityEngine;

public enum ElementType { FullBlock, BlockandBall, RandomBall }
