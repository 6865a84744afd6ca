// Stand-in for the tk2d sprite components: only the color the game reads and sets.
using UnityEngine;
public class tk2dSprite : MonoBehaviour { public Color color = Color.white; }
public class tk2dSlicedSprite : MonoBehaviour { public Color color = Color.white; }
