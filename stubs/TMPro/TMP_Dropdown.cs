// Stand-in for TextMeshPro's TMPro.TMP_Dropdown: the game only keeps a reference to one, so it has no
// members of its own.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
    }
}
