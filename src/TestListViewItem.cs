/*
 * MonoBehaviour holding a single public integer, num, editable in the Inspector.
 */
using UnityEngine;

using calmefen;

public class TestListViewItem : MonoBehaviour 
{
	public int num;
}
