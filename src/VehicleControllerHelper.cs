/*
 * Sets a VehicleController's ground material manager to the first GroundMaterialManager found in
 * the scene when value is true, or clears it otherwise.
 */
using UnityEngine;
using EVP ;

public static class VehicleControllerHelper 
{
    public static void SetGroundMaterialManager(this VehicleController controller, bool value)
    {
        if(value)
        {
            controller.m_groundMaterialManager = Object.FindObjectOfType<GroundMaterialManager>() ;            
        }
        else
        {
            controller.m_groundMaterialManager = null;
        }
    }
}
