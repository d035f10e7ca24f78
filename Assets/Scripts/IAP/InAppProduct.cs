/*
 * A serializable record of one store product: id, two names, description, price as text, icon and
 * whether it is permanent, each set straight from the matching constructor argument.
 */
using System;
using UnityEngine;

[Serializable]
public class InAppProduct
{
	public int id;
	public string name_id;
	public string name_literal;
	public string description;
	public string price;
	public string icon;
	public bool permanent;

	public InAppProduct(int id, string name_id, string name_literal, string description, string price, string icon, bool permanent)
	{
		this.id = id;
		this.name_id = name_id;
		this.name_literal = name_literal;
		this.description = description;
		this.price = price;
		this.icon = icon;
		this.permanent = permanent;
	}
}
