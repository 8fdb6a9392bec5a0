/*
 * Builds a player's character model from a male or female prefab and dresses it by swapping
 * per-slot materials loaded from Resources. Build makes a fresh model and applies all items,
 * Rebuild reapplies items to the existing model, and Refresh(Item) swaps one slot. Each of these
 * ends in Refresh, which resolves coat against robe and wand against staff, hides the hat and
 * pants when needed, pushes materials to the renderer and turns on one crystal effect per
 * crystal-priced item. player must be set before Build.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Wizard World/Character Assembler")]
public class PlayerRenderer : MonoBehaviour 
{
    /// <summary>
    /// Positions of the mesh's material slots. IndexCount is the number of slots Refresh walks, so
    /// the model must have at least that many materials.
    /// </summary>
    public enum MaterialIndex
    {
        Boots = 0,
        Pants = 1,
        Face = 2,
        Cloth,
        RobeFront,
        Hair,
        Wand,
        Staff,
        Hand,
        Hat,

        IndexCount,
    }

    public GameObject characterMale;

    public GameObject characterFemale;

    private GameObject      m_Character;
    private MeshRenderer    m_CharacterRenderer;
    private Animation       m_Anim;
    /// <summary>
    /// The materials the model came with; they are used to reset every slot and to fill any slot
    /// left null.
    /// </summary>
    private Material[]      m_DefaultMaterials;
    private List<Material>  m_CurrentMaterials;
    /// <summary>
    /// Used to hide a slot while keeping the material array the same length.
    /// </summary>
    private Material        m_TransparentMat;
    
    public Player player
    {
        get;set;
    }

    /// <summary>
    /// Does nothing before the first Build, when no renderer exists yet.
    /// </summary>
    public void SetVisible(bool visible)
    {
        if (m_CharacterRenderer) m_CharacterRenderer.enabled = visible;
    }
    
    /// <summary>
    /// Three crystal effect objects found at fixed child paths; Refresh enables the first n of
    /// them.
    /// </summary>
    private List<Transform> m_EffectFx = new List<Transform>();   
    
    private void CreateCharacter()
    {
        m_TransparentMat = GO.Get<GlobalUI>().transparentMat;

        // Gender is read from player, which must therefore be set before this call.
        m_Character = (GameObject) UnityEngine.Object.Instantiate(player.gender == WWData.PlayerGender.MALE ? characterMale : characterFemale);
        m_Character.transform.parent = transform;
        m_Character.transform.localPosition = Vector3.zero;
        m_Character.transform.localRotation = Quaternion.identity;
        m_Character.transform.localScale = Vector3.one;

        m_CharacterRenderer = m_Character.GetComponentInChildren<MeshRenderer>();
        m_Anim = m_Character.GetComponentInChildren<Animation>();

        // All animation states start at one random time, so several characters are not in step.
        float randomTime = UnityEngine.Random.Range(0f, m_Anim.clip.length);
        foreach (AnimationState state in m_Anim) {
            state.time = randomTime;
        }

        // Renderer.materials returns instanced copies. The current list starts from these, so
        // unequipped slots keep the model's look.
        m_DefaultMaterials = m_CharacterRenderer.materials;
        m_CurrentMaterials = new List<Material>(m_DefaultMaterials);

        m_EffectFx.Clear();
        m_EffectFx.Add(m_Character.transform.Find("Character/CharacterTotal/FX_EquipCystalItem1"));
        m_EffectFx.Add(m_Character.transform.Find("Character/CharacterTotal/FX_EquipCystalItem2"));
        m_EffectFx.Add(m_Character.transform.Find("Character/CharacterTotal/FX_EquipCystalItem3"));
    }

    private List<Item> m_CurrentItems = new List<Item>();

    public void Build(List<Item> items)
    {
        m_CurrentItems.Clear();
        m_CurrentItems.AddRange(items);

        // The old model is destroyed at once, and a fresh one with default materials replaces it.
        UnityEngine.Object.DestroyImmediate(m_Character);
        CreateCharacter();
        
        foreach (Item item in items)
        {
            SetMaterialByItem(item);
        }

        Refresh();
    }

    public void Rebuild(List<Item> items)
    {
        m_CurrentItems.Clear();
        m_CurrentItems.AddRange(items);

        // Resets to the defaults, so slots of items no longer listed revert without recreating the
        // model.
        m_CurrentMaterials = new List<Material>(m_DefaultMaterials);

        foreach (Item item in items)
        {
            SetMaterialByItem(item);
        }

        Refresh();
    }

    public void Refresh(Item item)
    {
        // Any item already in the same slot is removed first, so the new item replaces it.
        m_CurrentItems.RemoveAll(delegate(Item i)
        {
            return i.slot == item.slot;
        });

        m_CurrentItems.Add(item);

        SetMaterialByItem(item);

        Refresh();
    }

    /// <summary>
    /// Uses the wand material when the Wand slot is visible, otherwise the staff material when the
    /// Staff slot is visible. When neither is visible, both renderers keep their current state.
    /// </summary>
    public void RenderWeapon(MeshRenderer wand, MeshRenderer staff)
    {
        int index = (int)MaterialIndex.Wand;
        if (m_CurrentMaterials[index] != null && m_CurrentMaterials[index] != m_TransparentMat)
        {
            wand.enabled = true;
            wand.material = m_CurrentMaterials[(int)MaterialIndex.Wand];
            staff.enabled = false;
            return;
        }

        index = (int)MaterialIndex.Staff;
        if (m_CurrentMaterials[index] != null && m_CurrentMaterials[index] != m_TransparentMat)
        {
            staff.enabled = true;
            staff.material = m_CurrentMaterials[(int)MaterialIndex.Staff];
            wand.enabled = false;
        }
    }

    public void Refresh()
    {
        // A null slot falls back to its default. Coat and wand items each fill two slots, and the
        // material name decides which slot stays visible.
        for (int index = 0; index < (int)MaterialIndex.IndexCount; index++)
        {
            if (m_CurrentMaterials[index] == null) m_CurrentMaterials[index] = m_DefaultMaterials[index];
            MaterialIndex mi = (MaterialIndex) index;
            
            if (mi == MaterialIndex.Cloth)
            {
                Material material = m_CurrentMaterials[index];
                // For example, a coat material whose name contains "Cloth" hides RobeFront; any
                // other coat material hides Cloth.
                if (material.name.Contains(MaterialIndex.Cloth.ToString()))
                {
                    m_CurrentMaterials[(int)MaterialIndex.RobeFront] = m_TransparentMat;
                }
                else
                {
                    m_CurrentMaterials[(int)MaterialIndex.Cloth] = m_TransparentMat;
                }
            }

            if (mi == MaterialIndex.Wand)
            {
                Material material = m_CurrentMaterials[index];
                // The same rule applies to weapons: a name containing "Wand" hides Staff,
                // otherwise Wand is hidden.
                if (material.name.Contains(MaterialIndex.Wand.ToString()))
                {
                    m_CurrentMaterials[(int)MaterialIndex.Staff] = m_TransparentMat;
                }
                else
                {
                    m_CurrentMaterials[(int)MaterialIndex.Wand] = m_TransparentMat;
                }
            }
        }

        // The hat and pants are hidden only in this copy, so m_CurrentMaterials keeps their
        // materials for later refreshes.
        Material[] materials = m_CurrentMaterials.ToArray();
        if (!player.showHat) materials[(int)MaterialIndex.Hat] = m_TransparentMat;

        // Whenever the robe front is visible, the pants slot is hidden.
        if (m_CurrentMaterials[(int)MaterialIndex.RobeFront] != m_TransparentMat)
        {
            materials[(int)MaterialIndex.Pants] = m_TransparentMat;
        }

        m_CharacterRenderer.materials = materials;

        // For example, two crystal items turn on effects 0 and 1 and turn off effect 2; more than
        // three crystal items still show only three effects.
        int effectFxCount = m_CurrentItems.FindAll(delegate(Item i)
        {
            return i.currency == Item.Currency.CRYSTAL;
        }).Count;

        for (int i = 0; i < m_EffectFx.Count; i++)
        {
            m_EffectFx[i].gameObject.SetActiveRecursively(i < effectFxCount);
        }
    }

    private void SetMaterialByItem(Item item)
    {
        // Loads the gender-specific material path. A missing resource gives null, which Refresh
        // replaces with the slot's default.
        Material material = Resources.Load(player.gender == WWData.PlayerGender.MALE ? item.material : item.materialFemale, typeof(Material)) as Material;
        // Coat and wand fill paired slots that Refresh resolves later; slots not listed here are
        // ignored.
        switch (item.slot)
        {
            case Item.Slot.Coat:
                m_CurrentMaterials[(int)MaterialIndex.Cloth     ] = material;
                m_CurrentMaterials[(int)MaterialIndex.RobeFront ] = material;
                break;
            case Item.Slot.Face:
                m_CurrentMaterials[(int)MaterialIndex.Face      ] = material;
                break;
            case Item.Slot.Hair:
                m_CurrentMaterials[(int)MaterialIndex.Hair      ] = material;
                break;
            case Item.Slot.Hat:
                m_CurrentMaterials[(int)MaterialIndex.Hat       ] = material;
                break;
            case Item.Slot.Pants:
                m_CurrentMaterials[(int)MaterialIndex.Pants     ] = material;
                break;
            case Item.Slot.Wand:
                m_CurrentMaterials[(int)MaterialIndex.Wand ] = material;
                m_CurrentMaterials[(int)MaterialIndex.Staff] = material;
                break;
            default:
                break;
        }
    }

    private void SetMaterialBySlot(Item.Slot slot, Material material)
    {
        switch (slot)
        {
            case Item.Slot.Coat:
                m_CurrentMaterials[(int)MaterialIndex.Cloth     ] = material;
                m_CurrentMaterials[(int)MaterialIndex.RobeFront ] = material;
                break;
            case Item.Slot.Face:
                m_CurrentMaterials[(int)MaterialIndex.Face      ] = material;
                break;
            case Item.Slot.Hair:
                m_CurrentMaterials[(int)MaterialIndex.Hair      ] = material;
                break;
            case Item.Slot.Hat:
                m_CurrentMaterials[(int)MaterialIndex.Hat       ] = material;
                break;
            case Item.Slot.Pants:
                m_CurrentMaterials[(int)MaterialIndex.Pants     ] = material;
                break;
            case Item.Slot.Wand:
                m_CurrentMaterials[(int)MaterialIndex.Wand ] = material;
                m_CurrentMaterials[(int)MaterialIndex.Staff] = material;
                break;
            default:
                break;
        }
    }
}
