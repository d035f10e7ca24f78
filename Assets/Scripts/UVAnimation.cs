/*
 * Scrolls the texture offsets of one material on the attached renderer every frame. Each named
 * texture property moves by USpeed and VSpeed units per second. A missing property or an
 * out-of-range material index only prints an error.
 */
using UnityEngine;

public class UVAnimation : MonoBehaviour 
{
    public float USpeed;
    public float VSpeed;
    public int	numMaterial;
    public string[] typeTextureNames;
    
    void Update()
    {
    	if(numMaterial >= 0 && numMaterial < renderer.materials.Length){
    		for(int i=0; i < typeTextureNames.Length; i++)
    			if(renderer.materials[numMaterial].GetTexture (typeTextureNames[i]))
        		{
        			Vector2 offst = renderer.materials[numMaterial].GetTextureOffset (typeTextureNames[i]);
        			// The offset keeps growing; e.g. USpeed 0.5 adds 0.5 per second, whatever the
        			// frame rate.
        			offst.x+= USpeed * Time.deltaTime;
        			offst.y+= VSpeed * Time.deltaTime;
        			renderer.materials[numMaterial].SetTextureOffset (typeTextureNames[i], offst);
				}else{
    				print("Error in UVAnimation, texture "+ typeTextureNames[i] +" not found");
    			}
    	}else{
    		print("Error in UVAnimation, numMaterial out of range");
    	}
    }
}
