/*
 * Keeps pools of inactive GameObjects, one queue per PoolType, under a lazily built root node.
 * When unified management is on, each type also gets its own child node, and that node is where
 * items are parented and what gets destroyed. InitPool fills a queue once per type. GetPoolObj
 * hands out items but always leaves one in the queue; that last item serves as the template when
 * the pool grows. PutPoolObj re-queues returned items, destroys them when their pool no longer
 * exists, and always destroys ball items. Clear and ClearAll tear pools down, after which InitPool
 * must run again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 对象池管理
/// </summary>
public class PoolMgr : SingBase<PoolMgr>
{
    //子弹专用锁
    private static readonly object _lock = new object();

    //存储池子的位置
    private Dictionary<PoolType, Queue<GameObject>> _poolDic = new Dictionary<PoolType, Queue<GameObject>>();

    //存储父类对象的位置
    private Dictionary<PoolType, Transform> _pathDic = new Dictionary<PoolType, Transform>();

    //存储当前对象池的总对象位置
    private Transform _poolTotal;

    //子弹命名计数
    private int countid;

    // 每次扩充的大小
    private int _expansion = 5;

    //是否启用统一管理PoolMGR
    private bool _isNnifiedMgr = true;

    //获取对象池位置
    public Transform GetPool(PoolType poolType)
    {
        // Returns null when the type has no parent node, for instance after Clear or when unified
        // management is off.
        var temp = _pathDic.Keys.ToList();
        for (int i = 0; i < temp.Count; i++)
        {
            if (temp[i] == poolType)
            {
                return _pathDic[poolType];
            }
        }

        return null;
    }

    //初始化指定类型对象池
    public void InitPool(PoolType poolType, GameObject prefab, int count = 20)
    {
        // The root node is created lazily. ClearAll drops it, so the next InitPool builds a new
        // root even in the same frame.
        if (_poolTotal == null)
        {
            _poolTotal = new GameObject("PoolMgr").transform;
        }

        if (!_poolDic.ContainsKey(poolType))
        {
            // When this is off, no per-type node is made and items hang directly under the root.
            if (_isNnifiedMgr)
            {
                Transform obj = new GameObject("Pool" + poolType).transform;
                obj.SetParent(_poolTotal); //父节点设置为池子
                _pathDic.Add(poolType, obj); //按照type存储下，方便取用
            }

            _poolDic.Add(poolType, new Queue<GameObject>());

            // Only NONE uses the far-away spawn position; every other type goes through
            // CreatItem2.
            switch (poolType)
            {
                case PoolType.NONE:
                    CreatorItem(poolType, prefab, count);
                    break;
                default:
                    CreatItem2(poolType, prefab, count);
                    break;
            }
        }
        else
        {
            throw new System.Exception(string.Format("该池子已存在：‘{0}’已存在，请勿重复创建", poolType));
        }
    }

    //创建池子
    private void CreatorItem(PoolType poolType, GameObject go, int count)
    {
        //首先获取一下池子
        if (!_poolDic.ContainsKey(poolType))
        {
            throw new System.Exception(string.Format("该池子：‘{0}’不存在或已被清理，请先初始化！", poolType));
        }

        //创建对应数量的对象
        for (int i = 0; i < count; i++)
        {
            // Items are spawned far from the scene and then deactivated.
            var item = Object.Instantiate<GameObject>(go,new Vector3(100000,100000,10000),Quaternion.identity);
            item.transform.SetParent(_isNnifiedMgr ? _pathDic[poolType] : _poolTotal); //统一设置为这个节点
            item.name = go.name;
            item.SetActive(false); //创建出来的关掉
            _poolDic[poolType].Enqueue(item);
        }
    }
    private void CreatItem2(PoolType poolType, GameObject go, int count)
    {
        //首先获取一下池子
        if (!_poolDic.ContainsKey(poolType))
        {
            throw new System.Exception(string.Format("该池子：‘{0}’不存在或已被清理，请先初始化！", poolType));
        }
       
        //创建对应数量的对象
        for (int i = 0; i < count; i++)
        {
            var worldpos = Vector3.zero;
            // Balls spawn far away; other types spawn at the origin.
            if (poolType == PoolType.ball)
            {
                worldpos = new Vector3(10000, 10000, 10000);
            }
            var item = Object.Instantiate<GameObject>(go, worldpos, Quaternion.identity);
            item.transform.SetParent(_isNnifiedMgr ? _pathDic[poolType] : _poolTotal); //统一设置为这个节点
            item.name = go.name;
            // The counter grows for every item this method creates, whatever the type, but only
            // balls take it as their name. Example: a Tips pool of 4 raises it to 4, so a
            // following batch of 10 balls is named "5" to "14".
            countid++;
            if (poolType == PoolType.ball)
            {
                item.name = countid.ToString();
            }
            
            item.SetActive(false); //创建出来的关掉
            _poolDic[poolType].Enqueue(item);
        }
    }

    /// <summary>
    /// 获取对象池对象，子弹有锁，其他没有
    /// </summary>
    /// <param name="poolType"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public GameObject GetPoolObj(PoolType poolType,bool value = true)
    {


        // Only the ball path runs under the static lock. The recursive call in GetOutObj takes the
        // same lock again on the same thread, which a C# lock allows.
        if (poolType == PoolType.ball)
        {
            GameObject outPoolObj;
            lock (_lock) //加上锁，防止子弹的层级关系错位
            {
                outPoolObj = GetOutObj(poolType, value);
            }

            return outPoolObj;
        }
        else
        {
            return GetOutObj(poolType, value);
        }
    }

    /// <summary>
    /// 获取对象池对象
    /// </summary>
    /// <param name="poolType"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    private GameObject GetOutObj(PoolType poolType, bool value = true)
    {
        if (_poolDic.ContainsKey(poolType) && _poolDic[poolType].Count > 0)
        {
            Queue<GameObject> outList = _poolDic[poolType];
            GameObject outGo = null;
            // An item is dequeued only while more than one remains, so the queue never empties and
            // Peek below always has a template. An empty queue, which happens when the pool was
            // initialised with a count of 0, throws.
            if (outList.Count > 1) //内部维持一个对象数量
            {
                outGo = outList.Dequeue();
                outGo.SetActive(value);
            }

            //如果输出的时候为空，那就执行扩充
            if (outGo == null && outList.Count <= 1)
            {
                //调用一下创建池子，以后循环使用
                switch (poolType)
                {
                    // Grows the pool by cloning the remaining item: 10 clones for balls, 5 for
                    // other types. Example: a Tips queue holding 1 grows to 6, then the retry
                    // hands one out and leaves 5.
                    case PoolType.NONE:
                        CreatorItem(poolType,outList.Peek(),_expansion);
                        break;
                    default:
                        if (poolType == PoolType.ball)
                        {
                            CreatItem2(poolType, outList.Peek(), 10); //子弹每次创建10个
                            break;
                        }
                        CreatItem2(poolType, outList.Peek(), _expansion);
                        break;
                }

                // Re-enters through GetPoolObj so that the ball lock and the one-item reserve both
                // apply to the retry.
                return GetPoolObj(poolType, value);
            }
            else
            {
                return outGo;
            }
        }
        else
        {
            throw new System.Exception(string.Format("该池子：'{0}'不存在或已被清理，请先初始化！", poolType));
        }
    }

    //入池操作
    
    public void PutPoolObj(PoolType poolType, GameObject prefab, string result = "")
    {
        // An item returned after its pool was cleared is destroyed rather than kept.
        if (!_poolDic.ContainsKey(poolType))
        {
            if (prefab != null)
            {
                Object.Destroy(prefab);
            }
        }
        else
        {
            // Without unified management, the item keeps whatever parent the caller gave it.
            if (_isNnifiedMgr)
            {
                prefab.transform.SetParent(_pathDic[poolType]); //放回去的时候拍到相应的父节点里
            }
            
            prefab.transform.position = new Vector3(10000, 100000, 100000);
            prefab.SetActive(false);
            // Balls are destroyed on return, so each ball pool grows only by fresh clones.
            if (poolType== PoolType.ball)
            {
                Object.Destroy(prefab); //子弹特殊处理，不回收了
                return;
            }
            _poolDic[poolType].Enqueue(prefab);
        }
    }

    //清理单个池子
    public void Clear(PoolType poolType)
    {
        if (!_poolDic.ContainsKey(poolType))
        {
            throw new System.Exception(string.Format("该池子：'{0}'不存在或已被清理，请先初始化！", poolType));
        }

        // Destroying the type's node also destroys its queued children. Items that are handed out
        // and parented elsewhere survive, and are destroyed later by PutPoolObj.
        if (_isNnifiedMgr)
        {
            Object.Destroy(_pathDic[poolType].gameObject);
            _pathDic.Remove(poolType);
        }
        else
        {
            while (_poolDic[poolType].Count > 0)
            {
                Object.Destroy(_poolDic[poolType].Dequeue());
            }
        }

        //剔除列表中对应的对象池
        _poolDic[poolType].Clear();
        _poolDic.Remove(poolType);
    }
    //清理所有池子
    public void ClearAll()
    {
        if (_isNnifiedMgr)
        {
            if (_poolTotal != null)
            {
                Object.Destroy(_poolTotal.gameObject);
                _poolTotal = null;
            }
            _pathDic.Clear();
        }
        else
        {
            foreach (var pool in _poolDic.Values)
            {
                foreach (var obj in pool)
                {
                    Object.Destroy(obj);
                }
            }
        }
        

        _poolDic.Clear();
    }
}
