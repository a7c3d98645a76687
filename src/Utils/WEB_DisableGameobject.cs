/*
 * Empty component with no members, so adding it has no effect of its own.
 */
using UnityEngine;

namespace VallaTra.Utils
{
    public class WEB_DisableGameobject : MonoBehaviour
	{

	}
}
