using UnityEngine;

namespace TelbeBex
{
    /// <summary>
    /// 构建 Component  的处理工厂类
    /// </summary>
    public class ComponentFactory : ASingleton<ComponentFactory>
    {
        #region static
        
        /// <summary>
        /// 创建 Component 类型  无参数构造
        /// </summary>
        public Component Create(System.Type _type)
        {
            //使用构建对象池中 拿出对象
            Component component = ComponentPoolManager.Instance.Fetch( _type);
            //进行赋值后的动作 反射Awake()
            EventSystem.Instance.Awake(component);
            //return新的对象
            return component;
        }
        
       
          
		/// <summary>
		/// 创建 Component 类型   有1个参数构造
		/// </summary>
        public Component Create<P1>(System.Type _type, P1 _p1)
        {
            // Every Create takes an instance from the pool, then runs the EventSystem Awake
            // overload with the same number of arguments, in the same order.
            Component component = ComponentPoolManager.Instance.Fetch( _type );
            EventSystem.Instance.Awake( component , _p1 );
            return component;
        }

        /// <summary>
        /// 创建 Component 类型   有2个参数构造
        /// </summary>
        public Component Create<P1, P2>(System.Type _type, P1 _p1, P2 _p2)
        {
            Component component = ComponentPoolManager.Instance.Fetch( _type );
            EventSystem.Instance.Awake( component , _p1, _p2);
            return component;
        }

        
        /// <summary>
        /// 创建 Component 类型   有3个参数构造
        /// </summary>
        public Component Create<P1, P2, P3>(System.Type _type, P1 _p1, P2 _p2, P3 _p3)
        {
            Component component = ComponentPoolManager.Instance.Fetch( _type );
            EventSystem.Instance.Awake( component , _p1, _p2, _p3);
            return component;
        }
        


        /// <summary>
        /// 创建 Component 类型   有1个参数构造
        /// </summary>
        public Component Create(System.Type type, Component parent)
        {
            // The parent is set before Awake, so it is already in place when Awake runs. This
            // overload wins over Create<P1> only when the argument's static type is exactly
            // Component. An argument typed as a subclass binds to Create<P1> instead and is passed
            // to Awake as a parameter, not set as the parent.
            Component component = ComponentPoolManager.Instance.Fetch( type ); 
            component.Entity = parent;
            EventSystem.Instance.Awake( component );
            return component;
        }
        
        #endregion
        
        #region generics
        
        /// <summary>
        /// 创建 Component 类型 无参数构造
        /// </summary>
        public T Create<T>() where T : Component
        {
            // The generic forms are told apart by their count of type arguments. Because of this,
            // a parent is never taken for an Awake parameter here.
            T component = ComponentPoolManager.Instance.Fetch<T>();
            EventSystem.Instance.Awake(component);
            return component;
        }

        /// <summary>
        /// 创建 Component 类型 有1个参数构造
        /// </summary>
        public T Create<T, P1>( P1 _p1) where T : Component
        {
            T component = ComponentPoolManager.Instance.Fetch<T>();
            EventSystem.Instance.Awake( component , _p1);
            return component;
        }

        /// <summary>
        /// 创建 Component 类型 有2个参数构造
        /// </summary>
        public T Create<T, P1, P2>(P1 _p1, P2 _p2) where T : Component
        {
            T component = ComponentPoolManager.Instance.Fetch<T>();
            EventSystem.Instance.Awake( component, _p1, _p2);
            return component;
        }

        /// <summary>
        /// 创建 Component 类型 有3个参数构造
        /// </summary>
        public T Create<T, P1, P2, P3>(P1 _p1, P2 _p2, P3 _p3) where T : Component
        {
            T component = ComponentPoolManager.Instance.Fetch<T>();
            EventSystem.Instance.Awake( component , _p1, _p2, _p3);
            return component;
        }

        /// <summary>
        /// 创建 Component 类型 有1个参数构造+  继承 父类
        /// </summary>
        public T Create<T>(Component parent) where T : Component
        {
            T component = ComponentPoolManager.Instance.Fetch<T>();
            // Set before Awake, as in the Type-based form.
            component.Entity = parent;
            EventSystem.Instance.Awake( component );
            return component;
        }

        /// <summary>
        /// 创建 Component 类型 有1个参数构造+  继承 父类
        /// </summary>
        public T Create<T, P1>(Component parent, P1 _p1 ) where T : Component
        {
            T component = ComponentPoolManager.Instance.Fetch<T>();
            // The parent is not forwarded to Awake; only the P arguments are.
            component.Entity = parent;
            EventSystem.Instance.Awake( component , _p1);
            return component;
        }

        /// <summary>
        /// 创建 Component 类型 有2个参数构造+  继承 父类
        /// </summary>
        public T Create<T, P1, P2>(Component parent, P1 _p1 , P2 _p2) where T : Component
        {
            T component = ComponentPoolManager.Instance.Fetch<T>();
            component.Entity = parent;
            EventSystem.Instance.Awake( component , _p1, _p2);
            return component;
        }

        /// <summary>
        /// 创建 Component 类型 有3个参数构造+  继承 父类
        /// </summary>
        public T Create<T, P1, P2, P3>(Component parent, P1 _p1 ,P2 _p2,P3 _p3) where T : Component
        {
            T component = ComponentPoolManager.Instance.Fetch<T>();
            component.Entity = parent;
            EventSystem.Instance.Awake( component , _p1, _p2, _p3);
            return component;
        }
        #endregion
       
    }
}
