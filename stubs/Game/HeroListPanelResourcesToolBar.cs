// Stand-in for the client's HeroListPanelResourcesToolBar: the resource bar widget of the hero list panel.
using UnityEngine;

public class HeroListPanelResourcesToolBar : MonoBehaviour
{
}
