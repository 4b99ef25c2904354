/*
 * Five game phases, from waiting to start through pause to game over.
 */
using UnityEngine;

public enum GameState { WaitForStart, Playing, Pause, WaitForContinue, GameOver }
//WaitForStart等待开始，Playing,Pause,WaitForContinue,GameOver
