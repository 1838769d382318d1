/*
 * Declares an empty Define class in the CymeRio namespace.
 */
using UnityEngine;
namespace CymeRio{
	public class Define {
	}
} 
