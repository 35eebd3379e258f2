/*
 * Declares a ChildDirector subclass that adds no members of its own, so all of its behavior comes
 * from ChildDirector.
 */
using UnityEngine;

public class ShopDirector : ChildDirector {

}
