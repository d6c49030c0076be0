// Stand-in for the client's class DialogItemDefinition: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Defined
{
    public class DialogItemDefinition
    {
        public string action;
        public uint bgId;
        public int bgm;
        public string content;
        public byte direction;
        public uint effectType;
        public uint frameType;
        public int[] heros;
        public uint id;
        public int intHero;
        public int introduce;
        public bool isChangeBgm;
        public bool isFirstBlack;
        public bool isTweenStart;
        public uint[] jumpStepArray;
        public string[] jumpTitleArray;
        public string name;
        public int nextStep;
        public uint[] reversal;
        public int step;
        public float stepTime;
        public Vector2 subTitlePoint;
        public float textDelayTime;
        public Vector2 titlePoint;
        public uint[] unitId;
        public uint voice;
    }
}
