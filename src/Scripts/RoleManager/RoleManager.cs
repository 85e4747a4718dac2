/*
 * Holds the main role's data behind a singleton whose constructor sets the instance, so Instance
 * can create a GameObject and then return the component just added.
 */
using UnityEngine;




public class RoleManager : MonoBehaviour

{

    private static RoleManager _instance;



    public static RoleManager Instance

    {

        get

        {

            if (_instance == null)

            {

                new GameObject("RoleManager").AddComponent<RoleManager>();

            }

            return _instance;

        }

    }

    public RoleManager()

    {

        _instance = this;

    }



    //主角

    private RoleVO _MainRoleVO;



    public RoleVO MainRoleInfo

    {

        get {

            return _MainRoleVO;

        }

    }
}
