using System;

namespace TelbeBex
{
    /// <summary>
    /// 游戏对象 Object 的抽象类
    /// </summary>
    public abstract class Component : PObject, IDisposable
    {
       
        /// <summary>
        /// M/V/UI 的抽象唯一标识，该标识由首次创建时生成唯一标识
        /// </summary>
        public Guid InstanceId { get; set; }
        
        /// <summary>
        /// M/V/UI 的抽象类，可视作为组件的父类
        /// </summary>
        public Component Entity { get; set; }
        
        /// <summary>
        /// M/V/UI 的抽象类 是否跟当前的场景进行销毁或释放
        /// </summary>
        public bool Disposed
        {
            // Guid.Empty marks a disposed component. Any other id counts as alive.
            get { return this.InstanceId == Guid.Empty; }
        }


        
        #region 构建 M/V/UI

        protected Component()
        {
            // Each constructed instance gets a new id, so it starts out not disposed.
            InstanceId = System.Guid.NewGuid();
        }

        #endregion

        #region 构建 M

        /// <summary>
        /// 获取组件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetEntity<T>() where T : Component
        {
            // Null when there is no parent or the parent is not a T.
            return this.Entity as T;
        }

        #endregion
        
        #region 构建 UI

        /// <summary>
        /// 构建 UI 组件 UpdateRender 方法，由 UIComponent 组件 调度使用 ，重载方法为使用渲染相关，且会被频繁调用
        /// </summary>
        public virtual void UpdateRender()
        {
        }
        
        /// <summary>
        /// 构建 UI 组件 UpdateLogic 方法，由 UIComponent 组件 调度使用 ，重载方法为运行逻辑的核心Update，且会被频繁调用
        /// </summary>
        public virtual void UpdateLogic()
        {
        }

        #endregion
        
        #region 构建释放
        /// <summary>
        /// 构建释放，M/V/UI 通用方法
        /// </summary>
        public virtual void Dispose()
        {
            // A second Dispose returns here. Overrides must call this base method, or Disposed
            // stays false.
            if (this.Disposed)
            {
                return;
            }
            this.InstanceId = Guid.Empty;
        }
        #endregion
        
    }
}
