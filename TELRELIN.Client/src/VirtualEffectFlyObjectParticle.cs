/*
 * Loads and instantiates a prefab named by the effect data, and makes it a child of the flying
 * object so that it travels with it. The overrides hand its transform, particle systems, legacy
 * emitters and materials to other effects. OnStart does all of the setup in order: an optional
 * 180° turn about Y when the fly object's X scale is negative, then the layer and render queue,
 * then an optional Z rotation toward the fly object's target, and finally parenting and the
 * offset. OnUpdate passes removal to the editor area once the show has ended and deletion is
 * allowed. OnDestroy removes the instantiated object along with this component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 特效播放中，跟随飞行道具
/// </summary>
public class VirtualEffectFlyObjectParticle : VirtualEffect
{
    /// <summary>
    /// 特效主体
    /// </summary>
    protected GameObject _go;
    /// <summary>
    /// 特效主体里粒子系统
    /// </summary>
    protected ParticleSystem[] _particleSystems;
    /// <summary>
    /// 特效主体里粒子发射器
    /// </summary>
    protected ParticleEmitter[] _particleEmitters;
    /// <summary>
    /// 特效主体里所有材质
    /// </summary>
    protected List<Material> _materials;

    /// <summary>
    /// 获得变更对象
    /// </summary>
    /// <returns></returns>
    public override Transform GetTransform()
    {
        return _go == null ? null : _go.transform;
    }

    /// <summary>
    /// 获得所有粒子系统
    /// </summary>
    public override ParticleSystem[] GetParticleSystems()
    {
        return _particleSystems;
    }

    /// <summary>
    /// 获得所有粒子发射器
    /// </summary>
    public override ParticleEmitter[] GetParticleEmitters()
    {
        return _particleEmitters;
    }

    /// <summary>
    /// 获得粒子内材质
    /// </summary>
    public override List<Material> GetMaterials()
    {
        // The list is built on the first call and cached, so later calls return the same list. It
        // collects the renderers' shared materials, so any change made to them reaches every
        // object that uses those materials.
        if (_materials == null)
        {
            _materials = new List<Material>();
            foreach (ParticleSystem particleSystem in _particleSystems)
            {
                _materials.AddRange(particleSystem.GetComponent<ParticleSystemRenderer>().sharedMaterials);
            }
            foreach (ParticleEmitter particleEmitter in _particleEmitters)
            {
                _materials.AddRange(particleEmitter.GetComponent<ParticleRenderer>().sharedMaterials);
            }
        }
        return _materials;
    }

    /// <summary>
    /// 当前粒子系统是否镜像
    /// </summary>
    public override bool IsMirror()
    {
        // nParam[0] works as a flag: any positive value turns mirroring on.
        return _effectData.nParam[0] > 0;
    }

    protected override void OnStart()
    {
        _canDelete = false;
        _go = GData.dataLoadManager.LoadObject( _effectData.pParam);
        _go = Instantiate(_go);
        if (_go == null)
        {
            Destroy(this);
            return;
        }
        // Mirroring applies only when it is enabled and the fly object's X scale is negative, and
        // the 180° Y turn flips the effect to match.
        if (IsMirror() && _flyObj.ScaleBase.x < 0)
        {
            _go.transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
        NGUITools.SetLayer(_go, LayerMask.NameToLayer("Main"));
        _go.SetActive(true);
        _particleSystems = _go.GetComponentsInChildren<ParticleSystem>();
        _particleEmitters = _go.GetComponentsInChildren<ParticleEmitter>();
        RenderQueueController.AddRenderQueueController(_go);
        // When nParam[6] is 0, the Z angle is replaced by the direction toward the fly object's
        // target, while X and Y are kept from the prefab or from the mirroring.
        if(_effectData.nParam[6] == 0)
        {
            Vector3 angle = _go.transform.localEulerAngles;
            float z = SetWRotation();
            _go.transform.localEulerAngles = new Vector3(angle.x,angle.y, z);
        }
        
        // The offset nParam[1..3] is multiplied component by component with ScaleBase. For
        // example, a ScaleBase of (-1,1,1) and an offset of (50,20,0) give a local position of
        // (-50,20,0).
        _go.transform.parent = _flyObj.transform;
        _go.transform.localPosition = Vector3.Scale(_flyObj.ScaleBase, new Vector3(_effectData.nParam[1], _effectData.nParam[2], _effectData.nParam[3]));
    }

    protected override void OnUpdate(float time)
    {
        if (_go == null)
        {
            Destroy(this);
        }
        if (_endShow && _canDelete)
        {
            Interrupt();
        }
    }

    /// <summary>
    /// 删除特效
    /// </summary>
    private void OnDestroy()
    {
        if (_go != null)
        {
            Destroy(_go);
        }
    }

    /// <summary>
    /// Removal goes through the editor area by fly object ID instead of destroying this component
    /// directly.
    /// </summary>
    public override void Interrupt()
    {
        m_EffectEditorArea.DestroyFlyObjs(_flyObj.m_FlyObjID);
    }
        
    private float SetWRotation()
    {
        return GetWRotation(transform.position, _flyObj.tarPos);
    }

    /// <summary>
    /// Returns the angle in degrees of the XY vector from myPlace to target, using Atan2, in the
    /// range -180 to 180, and ignores Z. For example, a target straight above gives 90 and a target
    /// straight to the left gives 180.
    /// </summary>
    private float GetWRotation(Vector3 myPlace, Vector3 target)
    {
        float diff_x = target.x - myPlace.x;
        float diff_y = target.y - myPlace.y;
        double angle = Math.Atan2(diff_y, diff_x);
        return (float)(angle / Math.PI * 180);
    }
}
