/*
 * Places a copy of the role prefab at every child_pos marker under the map's Blocks buildings,
 * then, when A is pressed, writes each copy's current local position back onto its marker. At
 * Start, addPatternChildPos scans Blocks for children named by a prefix plus an index counted up
 * from 0, stopping at the first missing index for each prefix. For each building found, CreateRole
 * spawns one copy and records the copy-to-marker pair in dic. SetPos is the only reader of dic,
 * and it destroys the copies and then this component, so the write-back happens once.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChildPosEditor : MonoBehaviour
{
    public GameObject role;
    /// <summary>
    /// Maps each spawned role copy to the child_pos marker it was placed on; keys are fresh
    /// instances, so Add never meets a duplicate.
    /// </summary>
    private Dictionary<GameObject, GameObject> dic = new Dictionary<GameObject, GameObject>();
    void Start()
    {
        addPatternChildPos(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            SetPos();
        }
    }

    /// <summary>
    /// 为地图创建玩家父级
    /// </summary>
    public void addPatternChildPos(GameObject mapSprite3D)
    {
        Debug.Log("绑定MapPatternPos");

        // Find looks only at direct children by name; if there is no Blocks child, reading
        // .gameObject on the null result throws before any role is placed.
        GameObject buildGo = mapSprite3D.transform.Find("Blocks").gameObject;
        Dictionary<string, Vector3> keyValuePairs = new Dictionary<string, Vector3>();
        GameObject child_posGo = null;
        GameObject buildAllGo = null;
        int i = 0;
        // A Transform tests as true only while it exists, so the loop visits build_all_0,
        // build_all_1 and so on and stops at the first gap; a build_all_3 with no build_all_2 is
        // never reached. Every matched building needs a child_pos child, or the lookup below
        // throws.
        while (buildGo.transform.Find("build_all_" + i))
        {
            buildAllGo = buildGo.transform.Find("build_all_" + i).gameObject;
            child_posGo = buildAllGo.transform.Find("child_pos").gameObject;
            keyValuePairs.Add("build_all_" + i, child_posGo.transform.position);
            CreateRole(buildAllGo.transform, child_posGo);
            i++;

        }
        i = 0;
        while (buildGo.transform.Find("build_front_" + i))
        {
            buildAllGo = buildGo.transform.Find("build_front_" + i).gameObject;
            child_posGo = buildAllGo.transform.Find("child_pos").gameObject;
            keyValuePairs.Add("build_front_" + i, child_posGo.transform.position);
            CreateRole(buildAllGo.transform, child_posGo);
            i++;
        }
        i = 0;
        while (buildGo.transform.Find("build_left_" + i))
        {
            buildAllGo = buildGo.transform.Find("build_left_" + i).gameObject;
            child_posGo = buildAllGo.transform.Find("child_pos").gameObject;
            keyValuePairs.Add("build_left_" + i, child_posGo.transform.position);
            CreateRole(buildAllGo.transform, child_posGo);
            i++;
        }
        i = 0;
        while (buildGo.transform.Find("build_right_" + i))
        {
            buildAllGo = buildGo.transform.Find("build_right_" + i).gameObject;
            child_posGo = buildAllGo.transform.Find("child_pos").gameObject;
            keyValuePairs.Add("build_right_" + i, child_posGo.transform.position);
            CreateRole(buildAllGo.transform, child_posGo);
            i++;
        }
        i = 0;
        while (buildGo.transform.Find("build_frontleft_" + i))
        {
            buildAllGo = buildGo.transform.Find("build_frontleft_" + i).gameObject;
            child_posGo = buildAllGo.transform.Find("child_pos").gameObject;
            keyValuePairs.Add("build_frontleft_" + i, child_posGo.transform.position);
            CreateRole(buildAllGo.transform, child_posGo);
            i++;
        }
        i = 0;
        while (buildGo.transform.Find("build_frontright_" + i))
        {
            buildAllGo = buildGo.transform.Find("build_frontright_" + i).gameObject;
            child_posGo = buildAllGo.transform.Find("child_pos").gameObject;
            keyValuePairs.Add("build_frontright_" + i, child_posGo.transform.position);
            CreateRole(buildAllGo.transform, child_posGo);
            i++;
        }
        i = 0;
        // build_leftright_ buildings get a role copy but, unlike the other building prefixes, no
        // entry in keyValuePairs.
        while (buildGo.transform.Find("build_leftright_" + i))
        {
            buildAllGo = buildGo.transform.Find("build_leftright_" + i).gameObject;
            child_posGo = buildAllGo.transform.Find("child_pos").gameObject;
            CreateRole(buildAllGo.transform, child_posGo);
            i++;
        }

        //获取道具
        i = 0;
        GameObject PropsGo = mapSprite3D.transform.Find("Props").gameObject;
        // Props entries only record marker positions; no role copy is spawned for them, so SetPos
        // never moves their markers.
        while (PropsGo.transform.Find("Scaffolding_" + i))
        {
            child_posGo = PropsGo.transform.Find("Scaffolding_" + i).transform.Find("child_pos").gameObject;
            keyValuePairs.Add("Scaffolding_" + i, child_posGo.transform.position);
            i++;
        }
        i = 0;
        while (PropsGo.transform.Find("grilling_" + i))
        {
            child_posGo = PropsGo.transform.Find("grilling_" + i).transform.Find("child_pos").gameObject;
            keyValuePairs.Add("grilling_" + i, child_posGo.transform.position);
            i++;
        }
        i = 0;
        int level = DataManager.Instance.UserLevel;

    }
    /// <summary>
    /// Removes the building's MeshCollider if it has one, then spawns a role copy as a child of the
    /// building, sitting on the marker.
    /// </summary>
    private void CreateRole(Transform parent, GameObject childPos)
    {
        if (parent.GetComponent<MeshCollider>())
        {
            Destroy(parent.GetComponent<MeshCollider>());
        }
        Vector3 pos = childPos.transform.position;
        GameObject pos_go = Instantiate(role);
        pos_go.transform.SetParent(parent);
        // Assigning the world position after parenting puts the copy exactly on the marker, and
        // since copy and marker share the building as parent, their local positions match too.
        pos_go.transform.position = pos;
        dic.Add(pos_go, childPos);
    }

    public void SetPos() 
    {
        // Because copy and marker have the same parent, copying localPosition moves the marker to
        // where the copy now sits. Destroy is deferred to the end of the frame and dic itself is
        // not changed, so iterating Keys while destroying stays valid.
        foreach (var item in dic.Keys)
        {
            Vector3 pos = item.transform.localPosition;
            dic[item].transform.localPosition= pos;
            Destroy(item);

        }
        // Removes only this component, so pressing A again does nothing; the markers keep their
        // new positions.
        Destroy(this);
    }
}
