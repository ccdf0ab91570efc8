/*
 * Keeps a static registry from grid name to handle, so any code can look a grid up by name while
 * its anchor is enabled. OnEnable creates and registers a fresh handle and OnDisable removes it.
 * The Name, Width and Height setters filter their input and raise a redraw flag that Update
 * consumes once to call the visual's OnRenderObject. Renaming re-keys the registered handle, and a
 * name clash is resolved by appending "_COPY" through the Name setter itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace WorldGrids
{
    /// <summary>
    /// An anchor marking where to draw the grid, along with info on how to draw it.
    /// </summary>
    public class WorldGridAnchor : MonoBehaviour
    {
        /// <summary>
        /// The cells of the grid will be centered on the GameObject; otherwise, 
        /// the grid will start from the GameObject.
        /// </summary>
        public bool CenterAnchor;

        public WorldGridHandle Handle;

        private WorldGridVisual GridVisual;

        private bool ShouldRedraw;

        [ExposeProperty]
        public string Name
        {
            get { return this.name_; }
            set
            {
                // An unchanged or empty name is ignored, but null is not filtered here.
                if (value == this.name_ || value == string.Empty)
                    return;

                this.MarkAsDirty(true, "WorldGrid Name Modified");

                //the name was changed before registrating the grid handle -- this will reset its default name to name_
                if (this.Handle == null)
                {
                    this.name_ = value;
                    return;
                }

                // The old key must go first, since RegisterGridHandle throws if the handle is
                // still marked registered.
                if (this.Handle.IsRegistered)
                    RemoveGridHandle(this.Handle);

                this.name_ = value;

                RegisterGridHandle(this.Handle, this.name_);
            }
        }

        [ExposeProperty]
        public int Width
        {
            get { return this.width_; }
            set
            {
                // Clamped to at least 1, so 0 or -5 both store 1.
                int width = Mathf.Max(1, value);

                if (this.width_ == width)
                    return;
                    
                this.MarkAsDirty(true, "WorldGrid Width Modified");
                this.width_ = width;
            }
        }

        [ExposeProperty]
        public int Height
        {
            get { return this.height_; }
            set
            {
                int height = Mathf.Max(1, value);

                if (this.height_ == height)
                    return;

                this.MarkAsDirty(true, "WorldGrid Height Modified");
                this.height_ = height;
            }
        }

        // Serialized fields
		[SerializeField]
        private int width_;
		[SerializeField]
        private int height_;
		[SerializeField]
        private string name_;

		private WorldGridAnchor () { }
	
		/// <summary>
		/// Static, so every anchor shares one name space; each key maps to one handle.
		/// </summary>
		private static Dictionary<string, WorldGridHandle> handles_ = new Dictionary<string, WorldGridHandle>();

        /// <summary>
        /// Null and unknown names both give null rather than throwing.
        /// </summary>
        public static WorldGridHandle GetGridHandle(string name)
        {
            if (name == null) return null;

            if (handles_.ContainsKey(name))
                return handles_[name];
            else
                return null;
        }

        /// <summary>
        /// Searches by value because the handle does not carry its key; costs one pass over all
        /// entries.
        /// </summary>
        private static void RemoveGridHandle(WorldGridHandle handle)
        {
            string key = null;
            foreach (var kvPair in handles_)
            {
                if (kvPair.Value == handle)
                {
                    key = kvPair.Key;
                    break;
                }
            }

            if (key != null)
            {
                handles_.Remove(key);
                handle.IsRegistered = false;
            }
            else
            {
                throw new UnityException("HANDLE NOT CORRECTLY REGISTERED");
            }
        }

        /// <summary>
        /// On a clash nothing is stored here; the handle's anchor is renamed, and that setter
        /// registers again, so "Floor_grid" taken becomes "Floor_grid_COPY", then
        /// "Floor_grid_COPY_COPY", until a free key is found.
        /// </summary>
        private static void RegisterGridHandle(WorldGridHandle handle, string name)
        {
            if (handle.IsRegistered)
                throw new UnityException("THE PROVIDED GRID HANDLE WAS ALREADY REGISTERED");

            if (handles_.ContainsKey(name))
            {
                handle.Anchor.Name = name + "_COPY";
            }
            else
            {
                handles_[name] = handle;
                handle.IsRegistered = true;
            }
        }

        /// <summary>
        /// Only the redraw flag has an effect; both parameters are discarded.
        /// </summary>
        private void MarkAsDirty(bool forceSerialize = false, string msg = "WorldGrid Modified")
        {
            this.ShouldRedraw = true;
            UNUSED(forceSerialize);
            UNUSED(msg);
        }

        private static void UNUSED<T>(T thing) { }
    
        ~WorldGridAnchor() { }

        void Awake()
        {
            // Awake runs before OnEnable, so a GameObject "Floor" gets "Floor_grid" while Handle
            // is still null, and the setter just stores it.
            if (string.IsNullOrEmpty(this.Name))
            {
                this.Name = this.gameObject.name + "_grid";
            }

            this.GridVisual = this.gameObject.GetOrAddComponent<WorldGridVisual>();
        }

        void Update()
        {
            if (this.ShouldRedraw)
            {
                // Cleared before drawing, so several changes in one frame cause a single redraw.
                this.ShouldRedraw = false;
                if (this.GridVisual != null)
                    this.GridVisual.OnRenderObject();
            }
        }

        void OnEnable()
        {
            // A leftover handle is unregistered first so its name is freed before the new one is
            // added.
            if (this.Handle != null)
            {
                RemoveGridHandle(this.Handle);
                this.Handle = null;
            }

            this.Handle = new WorldGridHandle(this);
            RegisterGridHandle(this.Handle, this.Name);

            this.MarkAsDirty();
        }

        void OnDisable()
        {
            // Unregistering on disable releases the name for other anchors.
            if (this.Handle != null)
            {
                RemoveGridHandle(this.Handle);
                this.Handle = null;
            }
        }
    }
} //end namespace
