/*
 * Shared state enums for level flow, screen and item transitions, sliders, bolt sides and save
 * outcomes.
 */
using System;

namespace GameScreensAndMenus
{
    public enum GameLevelFlowState
    {
        PlayingLevel = 0,
        Intro = 1,
        OutroDied = 2,
        OutroLevelComplete = 3,
        OutroLevelComplete_GameComplete = 4
    }
    
    enum ScreenTransitionState
    {
        /// <summary>
        /// Zero means the screen takes no part in the transition.
        /// </summary>
        ScreenNotActive = 0, 
        Arrived = 1,
        GoingIn = 2,
        GoingOut = 3
    }

    enum GUIMenuSliderType
    {
        String = 0,
        Numeric = 1,
        NumericGraphical = 2
    }

    enum EnergyBoltSide
    {
        Left = 0,
        Right = 1
    }

    enum OrganonSavesState
    {
        WaitingForDevice = 0
    }
    public enum SaveGameLevelProgress
    {
        Died = 0,
        LevelComplete_MoveToNextLevel = 1

    }
    enum GUIItemTransitionState
    {
        Arrived = 0,
        GoingIn = 1,
        GoingOut = 2
    }
    
}
