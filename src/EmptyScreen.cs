/*
 * A View subclass that adds no behavior; its Start and Update methods are empty.
 */
using UnityEngine;

public class EmptyScreen : View 
{	
	//=========================================================================
	//
	// METHODS
	//
	//=========================================================================
	
	private void Start()
	{

	}
	
	private void Update()
	{

	}
}
