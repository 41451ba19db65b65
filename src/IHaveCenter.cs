/*
 * Declares something whose centre point can be set but not read back through this interface.
 */
using UnityEngine;

public interface IHaveCenter
{
	Vector3 Center { set; }
}
