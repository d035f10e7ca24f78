/*
 * Holds one purchasable product's id, title, description, display price text and numeric price.
 * Create it with the empty constructor, then fill all fields at once with initProduct.
 */
using UnityEngine;

public class inAppProduct
{

    
    public string id;
    public string title;
    public string description;
    public string price_formatted;
    public float price;

    /*
     * Constructor
     */
    public inAppProduct()
    {

    }
    
    public void initProduct(string _id, string _title, string _des, string _price_formatted, float _price)
    {
        id = _id;
        title = _title;
        description = _des;
        price_formatted = _price_formatted;                
        price = _price;        
    }

}
