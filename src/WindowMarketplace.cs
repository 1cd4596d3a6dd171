/*
 * Window subtype that adds no behaviour to the base Window.
 */
using UnityEngine;

public class WindowMarketplace : Window
{
       
}
