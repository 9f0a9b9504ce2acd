/*
 * Credits screen that adds no behaviour to the base menu.
 */
using UnityEngine;

public class CreditsMenu : AceMenu
{
    private void Start()
    {
    }
}
