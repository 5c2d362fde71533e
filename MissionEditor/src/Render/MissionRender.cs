/*
 * Draws an editable mission map into a Direct3D 9 device that targets the owner window control.
 * The constructor builds the device, a line drawer, a sprite batch, three fonts and one of two
 * icon sets, chosen by the style flag. The host then calls RenderScene for each frame. It clears
 * to gray and layers map textures, roads, statics, trees, line overlays, unit and support icons
 * and multiplayer places in a fixed order, between BeginScene and EndScene/Present. World
 * positions become window pixels through the editor's GetWinFromWorld/GetWinRectFromWorld and its
 * Zoom. A lost device only sets a flag, and the next frame calls Reset before drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Editor.JavaClasses;
using Editor.Utils;
using MissionEditor.EditorLogic;
using MissionEditor.Forms.Render;
using MissionEditor.Objects;
using MissionEditor.Objects.Effects;
using MissionEditor.Objects.Roads;
using MissionEditor.Utils;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using MissionEditor.Objects.Sounds;
using Font = Microsoft.DirectX.Direct3D.Font;
using PointF = System.Drawing.PointF;

namespace MissionEditor.Render
{
    /// <summary>
    /// Mission renderer.
    /// </summary>
    public class MissionRender : IDisposable
    {
        /// <summary>
        /// Created once by InitGraphics and released last in Dispose; while it is null RenderScene
        /// throws.
        /// </summary>
        private Device _device;
        /// <summary>
        /// Kept after device creation so RenderScene can pass the same windowed, discard-swap
        /// settings to Device.Reset after the device is lost.
        /// </summary>
        private PresentParameters _presentParams;
        /// <summary>
        /// One sprite batch shared by every textured draw; each user brackets its draws with
        /// Begin/End and sets Transform before each Draw.
        /// </summary>
        private Sprite _sprite;
        /// <summary>
        /// One line drawer shared by every outline; RenderLines keeps it begun for most overlays,
        /// and helpers that need sprites end it and begin it again.
        /// </summary>
        private Line _line;
        private Font _fontBold;
        private Font _fontNormal;
        private Font _fontSmall;
        private DirectXWindowControl _owner;
        private MissionMapEditor _editor;
        /// <summary>
        /// Readonly instance handed out through RenderFlags; RenderScene and the helpers read its
        /// switches each frame to decide which layers appear.
        /// </summary>
        private readonly MissionRenderFlags _renderFlags = new MissionRenderFlags();
        /// <summary>
        /// Fixed at construction; selects which icon set InitGraphics loads and which drawing path
        /// RenderScene and RenderLines take.
        /// </summary>
        private readonly bool _missionEditorStyle;

        // touch textures
        private Texture _texCircle;
        /// <summary>
        /// Stretched by a scale of 1 / its width to draw solid rectangles of any size for statics
        /// and multiplayer places in both styles.
        /// </summary>
        private Texture _texRect2x2;
        private Texture _texArtillery;
        private Texture _texCar;
        private Texture _texDetachment;
        private Texture _texHuman;
        private Texture _texTank;
        private Texture _texUnit;
        /// <summary>
        /// The unit, artillery, tank, detachment, car, human and item textures are loaded only in
        /// MissionEditor style and stay null otherwise.
        /// </summary>
        private Texture _texItem;

        // MG icon textures
        private Texture _mgTexArtillery;
        /// <summary>
        /// The mg icon set is loaded only when the MissionEditor style is off and is read by
        /// RenderNonEditorStyleUnit.
        /// </summary>
        private Texture _mgTexCar;
        private Texture _mgTexDetachment;
        private Texture _mgTexHuman;
        private Texture _mgTexTank;
        private Texture _mgTexArmoredCar;
        private Texture _mgTexSPG;
        private Texture _mgTexHMG;
        private Texture _mgTexFortification;
        private Texture _mgTexFlak;
        private Texture _mgTexUnknown;
        /// <summary>
        /// Support icons come in plain and selected variants; RenderMGSupports picks the variant
        /// from each support's own selection state.
        /// </summary>
        private Texture _mgSupportArt;
        private Texture _mgSupportAttack;
        private Texture _mgSupportBomber;
        private Texture _mgSupportFighter;
        private Texture _mgSupportRecon;
        private Texture _mgSupportMortar;
        private Texture _mgSupportArtSelected;
        private Texture _mgSupportAttackSelected;
        private Texture _mgSupportBomberSelected;
        private Texture _mgSupportFighterSelected;
        private Texture _mgSupportReconSelected;
        private Texture _mgSupportMortarSelected;

        /// <summary>
        /// Colour of the small circles drawn at window hook positions after the statics pass.
        /// </summary>
        private Color windowHooksColor = Color.White;
        /// <summary>
        /// Filled during the sprite pass of RenderStatics and drawn as circles once the sprite has
        /// ended; it is cleared at the start of every call, so it only holds the current frame's
        /// hooks.
        /// </summary>
        private List<PointF> hookLocations = new List<PointF>();

        /// <summary>
        /// Reentrancy guard: a RenderScene call made while a frame is being drawn returns at once
        /// without drawing.
        /// </summary>
        private bool _inRenderLoop;
        /// <summary>
        /// Set only when every icon load in InitGraphics succeeds; while false, RenderScene stops
        /// after the map and road layers.
        /// </summary>
        private bool _iconsLoaded;
        /// <summary>
        /// Set when a DeviceLostException escapes a frame; the next RenderScene resets the device
        /// before drawing and then clears it.
        /// </summary>
        private bool _inResetState;
        /// <summary>
        /// Padding factor for group rectangles: at zoom 4 the left margin is 32 * 4 * 0.125 = 16 px
        /// and the top margin 16 * 4 * 0.125 = 8 px.
        /// </summary>
        private const float GROUP_RECT_SCALE_FACTOR = 0.125f;

        /// <summary>
        /// Initializes new instance of the MissionRender class.
        /// </summary>
        /// <param name="owner">Owner control.</param>
        /// <param name="editor">Editor control.</param>
        /// <param name="missionEditorStyle"><b>true</b> if the MissionEditor style of the mission view is used.</param>
        public MissionRender(DirectXWindowControl owner, MissionMapEditor editor, bool missionEditorStyle)
        {
            // The fields are assigned before InitGraphics because it reads _owner and the style
            // flag, and its final OnDeviceReset call reads _editor.
            _missionEditorStyle = missionEditorStyle;
            _owner = owner;
            _editor = editor;

            // Any failure during device or resource creation is rethrown as an
            // ApplicationException that keeps the original as its inner exception.
            try
            {
                InitGraphics();
            }
            catch (Exception ex)
            {
                throw new ApplicationException("DirectX 9 cannot be initialized. Please install the latest version of DirectX 9", ex);
            }
        }

        #region IDisposable implementation

        /// <summary>
        /// Disposes allocated data.
        /// </summary>
        public void Dispose()
        {
            // Resources are released at once, so the finalizer is suppressed and Dispose(false)
            // will not run again from the finalizer thread.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and — optionally — managed resources.
        /// </summary>
        /// <param name="disposing"><b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // References to managed objects are dropped only on an explicit Dispose; the finalizer
            // path does not touch other managed objects.
            if (disposing)
            {
                _owner = null;
                _presentParams = null;
            }

            // Helper objects and textures are released before the device they were created on;
            // each helper nulls its field, so calling Dispose twice is harmless.
            DisposeAndSetNull(ref _sprite);
            DisposeAndSetNull(ref _line);
            DisposeAndSetNull(ref _fontBold);
            DisposeAndSetNull(ref _fontNormal);
            DisposeAndSetNull(ref _fontSmall);

            DisposeAndSetNull(ref _texCircle);
            DisposeAndSetNull(ref _texUnit);
            DisposeAndSetNull(ref _texArtillery);
            DisposeAndSetNull(ref _texTank);
            DisposeAndSetNull(ref _texDetachment);
            DisposeAndSetNull(ref _texCar);
            DisposeAndSetNull(ref _texRect2x2);
            DisposeAndSetNull(ref _texHuman);
            DisposeAndSetNull(ref _texItem);

            DisposeAndSetNull(ref _mgTexArtillery);
            DisposeAndSetNull(ref _mgTexCar);
            DisposeAndSetNull(ref _mgTexDetachment);
            DisposeAndSetNull(ref _mgTexHuman);
            DisposeAndSetNull(ref _mgTexTank);
            DisposeAndSetNull(ref _mgTexArmoredCar);
            DisposeAndSetNull(ref _mgTexSPG);
            DisposeAndSetNull(ref _mgTexHMG);
            DisposeAndSetNull(ref _mgTexFortification);
            DisposeAndSetNull(ref _mgTexFlak);
            DisposeAndSetNull(ref _mgTexUnknown);

            DisposeAndSetNull(ref _mgSupportArt);
            DisposeAndSetNull(ref _mgSupportAttack);
            DisposeAndSetNull(ref _mgSupportBomber);
            DisposeAndSetNull(ref _mgSupportFighter);
            DisposeAndSetNull(ref _mgSupportRecon);             
            DisposeAndSetNull(ref _mgSupportMortar);

            DisposeAndSetNull(ref _mgSupportArtSelected);
            DisposeAndSetNull(ref _mgSupportAttackSelected);
            DisposeAndSetNull(ref _mgSupportBomberSelected);
            DisposeAndSetNull(ref _mgSupportFighterSelected);
            DisposeAndSetNull(ref _mgSupportReconSelected);
            DisposeAndSetNull(ref _mgSupportMortarSelected);

            
            // The device goes last, after every object that was created on it.
            DisposeAndSetNull(ref _device);
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~MissionRender()
        {
            // Exceptions are swallowed here because an exception that escapes a finalizer would
            // end the process.
            try { Dispose(false); }
            catch { }
        }

        #endregion

        #region Helper methods.

        /// <summary>
        /// Each overload does nothing for null, calls Dispose only when the object is not already
        /// disposed, and then nulls the caller's field through ref.
        /// </summary>
        private static void DisposeAndSetNull(ref Font obj)
        {
            if (null != obj)
            {
                if (!obj.Disposed)
                    obj.Dispose();
                obj = null;
            }
        }

        private static void DisposeAndSetNull(ref Texture obj)
        {
            if (null != obj)
            {
                if (!obj.Disposed)
                    obj.Dispose();
                obj = null;
            }
        }

        private static void DisposeAndSetNull(ref Sprite obj)
        {
            if (null != obj)
            {
                if (!obj.Disposed)
                    obj.Dispose();
                obj = null;
            }
        }

        private static void DisposeAndSetNull(ref Line obj)
        {
            if (null != obj)
            {
                if (!obj.Disposed)
                    obj.Dispose();
                obj = null;
            }
        }

        private static void DisposeAndSetNull(ref Device obj)
        {
            if (null != obj)
            {
                if (!obj.Disposed)
                    obj.Dispose();
                obj = null;
            }
        }

        #endregion // Helper methods

        /// <summary>
        /// Creates the device and all drawing resources, then runs the reset handler once so the
        /// initial render state matches a reset device; a second call throws because _device is
        /// already set.
        /// </summary>
        private void InitGraphics()
        {
            if (null != _device)
                throw new InvalidOperationException("render is already initialized");

            _presentParams = new PresentParameters();
            _presentParams.Windowed = true;
            _presentParams.SwapEffect = SwapEffect.Discard;
            // Uses adapter 0, a hardware device, the owner control as focus and target window, and
            // software vertex processing; a failure here reaches the constructor and is rethrown
            // there.
            _device = new Device(0, DeviceType.Hardware, _owner, CreateFlags.SoftwareVertexProcessing, new PresentParameters[] { _presentParams });

            _device.RenderState.Lighting = false; // disable lighting
            _device.RenderState.AlphaBlendEnable = true; // enable transparency
            _device.RenderState.CullMode = Cull.None; // disable Canceling when rotatting
            // Resources is handed the same device, and RenderLineUnit later fetches unit textures
            // from Resources.Instance by name.
            Resources.Device = _device; // assign to Resource manager

            // subscribe to base events
            _device.DeviceReset += new EventHandler(OnDeviceReset);
            // Lets the device refuse to resize its back buffer when the control has a zero or
            // negative size.
            _device.DeviceResizing += new System.ComponentModel.CancelEventHandler(OnDeviceResizing);

            // create helper objects
            _line = new Line(_device);
            _sprite = new Sprite(_device);
            // Bold 12 pt text centres rect names in mg style, normal 10 pt text serves most
            // labels, and small 8 pt text names groups.
            _fontBold = new Font(_device, new System.Drawing.Font("Arial", 12, FontStyle.Bold));
            _fontNormal = new Font(_device, new System.Drawing.Font("Arial", 10));
            _fontSmall = new Font(_device, new System.Drawing.Font("Arial", 8));

            // load textures
            try
            {
                // The circle texture is scaled for every tree; the rect texture is read through
                // the plain TextureLoader rather than the DXT helper.
                _texCircle = TexLoaderTools.FromFileDxt(_device, "icons/circle.tga");
                _texRect2x2 = TextureLoader.FromFile(_device, "icons/rect2x2.tga");

                // Only one icon set is loaded, so the fields of the other set stay null; each
                // drawing path reads only its own set.
                if (_missionEditorStyle)
                {
                    _texUnit = TexLoaderTools.FromFileDxt(_device, "icons/unit.tga", 2);
                    _texArtillery = TexLoaderTools.FromFileDxt(_device, "icons/artillery.tga", 2);
                    _texTank = TexLoaderTools.FromFileDxt(_device, "icons/tank.tga", 2);
                    _texDetachment = TexLoaderTools.FromFileDxt(_device, "icons/detachment.tga", 2);
                    _texCar = TexLoaderTools.FromFileDxt(_device, "icons/car.tga", 2);
                    _texHuman = TexLoaderTools.FromFileDxt(_device, "icons/human.tga", 2);
                    _texItem = TexLoaderTools.FromFileDxt(_device, "icons/item.tga", 2);
                }
                else
                {
                    _mgTexArtillery = TexLoaderTools.FromFileDxt(_device, "icons/mg_artillery.tga", 2);
                    _mgTexCar = TexLoaderTools.FromFileDxt(_device, "icons/mg_car.tga", 2);
                    _mgTexDetachment = TexLoaderTools.FromFileDxt(_device, "icons/mg_detachment.tga", 2);
                    _mgTexHuman = TexLoaderTools.FromFileDxt(_device, "icons/mg_human.tga", 2);
                    _mgTexTank = TexLoaderTools.FromFileDxt(_device, "icons/mg_tank.tga", 2);
                    _mgTexArmoredCar = TexLoaderTools.FromFileDxt(_device, "icons/mg_armoredcar.tga", 2);
                    _mgTexSPG = TexLoaderTools.FromFileDxt(_device, "icons/mg_spg.tga", 2);
                    _mgTexHMG = TexLoaderTools.FromFileDxt(_device, "icons/mg_hmg.tga", 2);
                    _mgTexFortification = TexLoaderTools.FromFileDxt(_device, "icons/mg_fortification.tga", 2);
                    _mgTexFlak = TexLoaderTools.FromFileDxt(_device, "icons/mg_flak.tga", 2);
                    _mgTexUnknown = TexLoaderTools.FromFileDxt(_device, "icons/mg_unknown.tga", 2);
                    _mgSupportArt = TexLoaderTools.FromFileDxt(_device, "icons/mg_support_art.tga", 2);
                    _mgSupportAttack = TexLoaderTools.FromFileDxt(_device, "icons/mg_support_attack.tga", 2);
                    _mgSupportBomber = TexLoaderTools.FromFileDxt(_device, "icons/mg_support_bomber.tga", 2);
                    _mgSupportFighter = TexLoaderTools.FromFileDxt(_device, "icons/mg_support_fighter.tga", 2);
                    _mgSupportRecon = TexLoaderTools.FromFileDxt(_device, "icons/mg_support_recon.tga", 2);
                    _mgSupportMortar = TexLoaderTools.FromFileDxt(_device, "icons/mg_support_mortar.tga", 2);
                    _mgSupportArtSelected = TexLoaderTools.FromFileDxt(_device, "icons/mg_support_art_selected.tga", 2);
                    _mgSupportAttackSelected = TexLoaderTools.FromFileDxt(_device, "icons/mg_support_attack_selected.tga", 2);
                    _mgSupportBomberSelected = TexLoaderTools.FromFileDxt(_device, "icons/mg_support_bomber_selected.tga", 2);
                    _mgSupportFighterSelected = TexLoaderTools.FromFileDxt(_device, "icons/mg_support_fighter_selected.tga", 2);
                    _mgSupportReconSelected = TexLoaderTools.FromFileDxt(_device, "icons/mg_support_recon_selected.tga", 2);
                    _mgSupportMortarSelected = TexLoaderTools.FromFileDxt(_device, "icons/mg_support_mortar_selected.tga", 2);
                }
                // Reached only when no load threw; the first failure skips every later load, and
                // those fields stay null.
                _iconsLoaded = true;
            }
            catch (Exception ex)
            {
                // A failed load is logged and the renderer is still created; RenderScene then
                // draws only the map and the roads.
                Log.WriteLog(ex);
            }

            // Do resetting for initializing the device
            OnDeviceReset(_device, EventArgs.Empty);
        }

        /// <summary>
        /// Accepts the information about device reset.
        /// </summary>
        /// <param name="sender">object that sends event.</param>
        /// <param name="e">Arguments for the <b>EventHandler</b>.</param>
        public void OnDeviceReset(object sender, EventArgs e)
        {
            // reseting device state
            _device.RenderState.CullMode = Cull.None; // disable Canceling when rotating
            _device.RenderState.Lighting = false; // disable lighting
            // Depth testing is off because the map is 2D, so later draw calls simply cover earlier
            // ones.
            _device.RenderState.ZBufferEnable = false; // disable using z-buffer

            // After a reset the editor recomputes its destination rectangle and calls ZoomView
            // with factor 1 at Point.Empty, so view state is derived again for the current back
            // buffer.
            _editor.UpdateDestRect();
            _editor.ZoomView(1.0f, Point.Empty);
        }

        private void OnDeviceResizing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancels the resize when either dimension is zero or less, as when the host window is
            // minimized, so no empty back buffer is requested.
            e.Cancel = _owner.Size.Width <= 0 || _owner.Size.Height <= 0;
        }

        /// <summary>
        /// Render flags.
        /// </summary>
        public MissionRenderFlags RenderFlags
        {
            get { return _renderFlags; }
        }

        /// <summary>
        /// Gets value indicating that the mission is rendered using MissionEditor style.
        /// </summary>
        public bool MissionEditorStyle
        {
            get { return _missionEditorStyle; }
        }

        /// <summary>
        /// Render scene.
        /// </summary>
        /// <exception cref="InvalidOperationException">If method invoked before mission is set.</exception>
        /// <exception cref="DeviceNotReset">If invoked improperly.</exception>
        public void RenderScene()
        {
            // Throws when InitGraphics never succeeded or the renderer has been disposed.
            if (null == _device)
                throw new InvalidOperationException("render is not initialized");

            if (_inRenderLoop)
                return;

            try
            {
                // Cleared again in the outer finally, so even a frame that throws releases the
                // guard.
                _inRenderLoop = true;

                // if device is in reset state then we are trying
                // to restore the device in current frame
                if (_inResetState)
                {
                    // If Reset throws DeviceLostException the flag stays true and the next frame
                    // retries; other exceptions reach the caller.
                    _device.Reset(new PresentParameters[] { _presentParams });
                    _inResetState = false;
                }

                // BeginScene is outside the inner try, so if it throws, EndScene and Present are
                // skipped.
                _device.BeginScene();

                try
                {
                    // try to render scene
                    _device.Clear(ClearFlags.Target, Color.Gray, 1.0f, 0);

                    // The mission is read from the owner control each frame, so replacing it there
                    // takes effect on the next RenderScene.
                    Mission mission = _owner.Mission;

                    if (null != mission)
                    {
                        // Map layers go first and roads second; every later layer is drawn on top
                        // of them.
                        RenderMissionTextures(mission);
                        RenderRoadTextures(mission);
                        // Without the icons (a failed load in InitGraphics) only the map is drawn.
                        if (!_iconsLoaded)
                            return;

                        // Statics come before trees, and bushes before trees, so taller vegetation
                        // covers statics and bushes.
                        if (_renderFlags.Statics)
                            RenderStatics(mission);
                        if (_renderFlags.Trees)
                        {
                            RenderTrees(mission, true); /* render bushes */
                            RenderTrees(mission, false); /* render trees*/
                        }


                        // Line overlays are drawn after statics and trees but before the mg icons,
                        // supports and places, which therefore cover them.
                        RenderLines(mission);

                        // render units
                        if (!_missionEditorStyle && _renderFlags.Units)
                        {
                            // Non-selected units go first, so selected units end up drawn above
                            // them.
                            RenderNonEditorStyleUnits(mission, false); // render non-selected units
                            RenderNonEditorStyleUnits(mission, true); // render selected units
                        }


                        // render supports
                        if (!_missionEditorStyle && _renderFlags.Supports)
                        {
                            // Same two passes for supports: non-selected first, then selected on
                            // top.
                            RenderMGSupports(mission, false); // render non-selected supports
                            RenderMGSupports(mission, true); // render selected supports
                        }

                        // render MP Places
                        if (_renderFlags.MPPlaces)
                        {
                            // The false pass then the true pass puts selected places on top of the
                            // others.
                            RenderMPPlaces(mission, false);
                            RenderMPPlaces(mission, true);
                        }
                    }
                }
                finally
                {
                    // EndScene and Present also run when a layer throws or returns early; a lost
                    // device usually shows up as DeviceLostException from Present.
                    _device.EndScene();
                    _device.Present();
                }
            }
            catch (DeviceLostException)
            {
                // The frame is dropped, and the flag makes the next call try Device.Reset.
                _inResetState = true;
            }
            finally
            {
                _inRenderLoop = false;
            }
        }

        // render mission textures
        private void RenderMissionTextures(Mission mission)
        {
            // Each map layer is drawn as one sprite scaled by zoom and shifted by -ViewRegion *
            // zoom; at zoom 2 with ViewRegion.X 100, texel 150 lands at 2 * 150 - 200 = 100 px.
            float zoom = _editor.Zoom;

            // Without a terrain texture nothing in this method is drawn, including the height,
            // isoline and type layers.
            if (null != _sprite && mission._textures.m_texMap != null) // ..and if mission map texture is loaded.
            {
                // With antialiasing off the sprite adds DoNotModifyRenderState, so it keeps the
                // device's current render state instead of applying its own.
                _sprite.Begin(MissionEditorPlugin.Options.Drawing.Antialiasing ? SpriteFlags.AlphaBlend : SpriteFlags.AlphaBlend | SpriteFlags.DoNotModifyRenderState);
                try
                {
                    // The same transform is used for every layer, so all layer textures line up
                    // texel for texel.
                    _sprite.Transform = Matrix.AffineTransformation2D(zoom, Vector2.Empty, 0f, new Vector2(-_editor.ViewRegion.X * zoom, -_editor.ViewRegion.Y * zoom));

                    if (_renderFlags.Terrain && mission._textures.m_texMap != null)
                    {
                        var texture = mission._textures.m_texMap;
                        _sprite.Draw(texture, Rectangle.Empty, Vector3.Empty, Vector3.Empty, Color.White);
                    }

                    // Height field and isolines are drawn opaque white over the terrain in this
                    // order, so isolines stay visible above the height field.
                    if (_renderFlags.HeightMap && mission._textures.m_texHF != null)
                    {
                        var texture = mission._textures.m_texHF;
                        _sprite.Draw(texture, Rectangle.Empty, Vector3.Empty, Vector3.Empty, Color.White);
                    }

                    if (_renderFlags.Isolines && mission._textures.m_texIsoline != null)
                    {
                        var texture = mission._textures.m_texIsoline;
                        _sprite.Draw(texture, Rectangle.Empty, Vector3.Empty, Vector3.Empty, Color.White);
                    }

                    // White with the configured alpha tints nothing but makes both type maps
                    // translucent over the layers below.
                    Color color = Color.FromArgb(MissionEditorPlugin.Options.TypeMapsAlpha, 255, 255, 255);

                    if (_renderFlags.TypesAi && mission._textures.m_texTypesAi != null)
                    {
                        var texture = mission._textures.m_texTypesAi;
                        _sprite.Draw(texture, Rectangle.Empty, Vector3.Empty, Vector3.Empty, color);
                    }

                    if (_renderFlags.TypeMap && mission._textures.m_texTypeMap != null)
                    {
                        var texture = mission._textures.m_texTypeMap;
                        _sprite.Draw(texture, Rectangle.Empty, Vector3.Empty, Vector3.Empty, color);
                    }
                }
                finally
                {
                    _sprite.End();
                }
            }
        }

        // render mission textures for roads
        private void RenderRoadTextures(Mission mission)
        {
            // render transparent roads if any 
            if (_renderFlags.Roads)
            {

                // Standard alpha blending (source alpha, inverse source alpha) lets road texture
                // transparency show the map underneath.
                _device.RenderState.AlphaBlendEnable = true;
                _device.RenderState.SourceBlend = Blend.SourceAlpha;
                _device.RenderState.DestinationBlend = Blend.InvSourceAlpha;

                // Per-vertex colour is enabled, and the vertex format below carries diffuse
                // colour, one texture coordinate set and a position.
                _device.RenderState.ColorVertex = true;   //added for new road system

                // setup format
                _device.VertexFormat = VertexFormats.Diffuse | VertexFormats.Texture1 | VertexFormats.Position;

                // draw

                if (mission.Roads != null)
                    foreach (Road road in mission.Roads)
                    {
                        // Roads with no points, hidden roads and inactive roads are skipped before
                        // any vertex buffer is built for them.
                        if (road.NumPoints == 0 || !road.Visible || !road.Active)
                            continue;

                        // The vertex buffer is built lazily: world points are recalculated, a
                        // buffer is created on this device and filled with window coordinates from
                        // GetWinFromWorld.
                        if (null == (Resource)road.Vertices)
                        {
                            _editor.RecalcRoadWorldPoints(road);
                            road.CreateVertexBuffer(this.Device);
                            road.UpdateVertexBuffer(new MissionMapEditor.PointConverter(_editor.GetWinFromWorld));
                        }

                        // Stage 0 takes both colour and alpha from the texture alone (SelectArg1),
                        // so the diffuse argument is set but does not affect the result.
                        _device.SetTexture(0, road.Tex);

                        _device.TextureState[0].ColorArgument1 = TextureArgument.TextureColor;
                        _device.TextureState[0].ColorOperation = TextureOperation.SelectArg1;
                        _device.TextureState[0].ColorArgument2 = TextureArgument.Diffuse;
                        _device.TextureState[0].AlphaArgument1 = TextureArgument.TextureColor;
                        _device.TextureState[0].AlphaOperation = TextureOperation.SelectArg1;
                        _device.SetStreamSource(0, road.Vertices, 0);
                        // Two vertices per road point form a strip, giving 2n - 2 triangles: a
                        // road of 5 points uses 10 vertices and draws 8 triangles.
                        _device.DrawPrimitives(PrimitiveType.TriangleStrip, 0, (road.NumPoints * 2) - 2);
                    }
            }
        }

        // render lines
        private void RenderLines(Mission mission)
        {
            // get points color
            Color colorPoint = MissionEditorPlugin.Options.Drawing.ColorPoint;
            // selected rect color
            Color selectedRect = Color.White;
            // client area rect
            RectangleF clientRect = new RectangleF(
                0,
                0,
                _owner.Width,
                _owner.Height);
            // get current zoom
            float zoom = _editor.Zoom;

            // draw lines
            if (!_missionEditorStyle)
            {
                // In mg style, rects and territory get their own Begin/End with option-driven
                // width and dash pattern before the shared line batch starts.
                if (_renderFlags.Rects)
                    RenderLinesMGRects(mission, selectedRect, zoom);

                if (_renderFlags.Territory)
                    RenderLinesMGTerritory(mission, zoom);
            }

            // Resets width, pattern and scale because the mg helpers above changed them; a pattern
            // of -1 has every bit set, which draws solid lines.
            _line.Width = 1;
            _line.Pattern = -1;
            _line.PatternScale = 1;
            // Every RenderLine* call below expects _line to be begun; RenderLineUnit and
            // renderPlaceholder end and restart it around their sprite draws.
            _line.Begin();
            try
            {
                if (_missionEditorStyle)
                {
                    // Array links are drawn before the plain rects, and the rect pass then draws
                    // each rect again with its own or the selection colour.
                    if (_renderFlags.Rects)
                        RenderLineArrayCollection(mission, selectedRect);

                    if (_renderFlags.Rects)
                    {
                        foreach (MissionRect rect in mission.AllRectsEnumerator)
                        {
                            // Selection membership picks white and the thickened outline in
                            // RenderLineMissionRect.
                            bool selected = Selection.Instance.Contains(rect);
                            RenderLineMissionRect(rect, selected);
                        }
                    }

                    // In MissionEditor style the territory outline is always drawn in pink,
                    // whatever the flags.
                    Graphics2D.DrawRect(_line, _editor.GetWinRectFromWorld(mission.Territory.RectangleF), Color.Pink);

                    if (_renderFlags.Rects)
                    {
                        RenderLineNamedPoints(mission, selectedRect, colorPoint);
                        RenderLineNamedZones(mission);
                    }
                    if (_renderFlags.Sounds)
                        RenderLineSounds(mission);

                    if (_renderFlags.Effects)
                        RenderLineEffects(mission);

                    // render units
                    if (_renderFlags.Units)
                    {
                        // Units first, then group rects, placeholders and finally the unit being
                        // inserted, so the insertion preview is drawn above the others.
                        RenderLineUnits(clientRect, mission, zoom);

                        // render group rects
                        if (_renderFlags.GroupRects)
                            RenderLineGroupRects(mission, zoom);

                        RenderLinePlaceholders(mission, zoom);

                        // render unit to insert only if exist
                        if (Selection.Instance.UnitToInsert != null)
                            RenderLineUnit(clientRect, Selection.Instance.UnitToInsert);
                    }
                }

                // render selection rect
                RenderLineSelectionRect(mission);

                // Names need both the Rects and RectNames switches; the method picks the style of
                // label itself.
                if (_renderFlags.Rects && _renderFlags.RectNames)
                    RenderLineRectPointNames(colorPoint, mission);

                // render camera position.
                RenderLineCameraPos(mission);

                // render selection formation.
                if (_renderFlags.Formation)
                    RenderLineFormation(zoom);
            }
            finally
            {
                // Ending the line in finally keeps Begin/End paired even when an overlay throws.
                _line.End();
            }
        }

        // render non editor style units
        private void RenderNonEditorStyleUnits(Mission mission, bool selected)
        {
            // A null mission draws nothing and never begins the sprite.
            if (mission == null)
                return;

            // Window-space client area used to cull units whose centres fall outside the view.
            RectangleF clientRect = new RectangleF(
                0,
                0,
                _owner.Width,
                _owner.Height);

            // Icon size comes from the selection options per unit and zoom, so different units can
            // get different sizes.
            var Options = Selection.Instance.Options;
            float zoom = _editor.Zoom;
            _sprite.Begin(SpriteFlags.AlphaBlend);
            try
            {
                foreach (MissionArmy army in mission.Armies)
                {
                    foreach (MissionUnit unit in army.AllUnitsEnumerator)
                    {
                        // Each pass draws only visible units whose selection state equals the pass
                        // flag.
                        if(unit.Visible && selected == unit.IsSelected() ){
                            float size = Options.GetEditorDraggableSize(unit, zoom, true);
                            RenderNonEditorStyleUnit(mission, clientRect, unit, size);
                        }
                    }
                }
            }
            finally
            {
                _sprite.End();
            }
        }

        // render non editor style unit
        private bool RenderNonEditorStyleUnit(Mission mission, RectangleF clientRect, MissionUnit unit, float size)
        {
            // Culling tests only the centre point, so a unit whose centre lies outside the window
            // is not drawn even if part of its icon would be visible.
            PointF center = _editor.GetWinFromWorld(unit.GetWorldPoint());
            if (!clientRect.Contains(center))
                return false;

            Texture icon_texture;

            // An empty classification falls back to the unknown icon without parsing.
            if (unit.Classification.IsEmpty)
                icon_texture = _mgTexUnknown;
            else
            {
                // Mortar and howitzer share the artillery icon, and any other parsed value uses
                // the unknown icon.
                ClassificationTypes classification = ClassificationTypesParser.Parse(unit.Classification.Value);
                switch(classification)
                {
                   case ClassificationTypes.artillery:
                       icon_texture = _mgTexArtillery;
                       break;
                   case ClassificationTypes.tanks:
                       icon_texture = _mgTexTank;
                       break;
                   case ClassificationTypes.car:
                       icon_texture = _mgTexCar;
                       break;
                   case ClassificationTypes.detachment:
                       icon_texture = _mgTexDetachment;
                       break;
                   case ClassificationTypes.armoredcar:
                       icon_texture = _mgTexArmoredCar;
                       break;
                   case ClassificationTypes.spg:
                       icon_texture = _mgTexSPG;
                       break;
                   case ClassificationTypes.hmg:
                       icon_texture = _mgTexHMG;
                       break;
                   case ClassificationTypes.flak:
                       icon_texture = _mgTexFlak;
                       break;
                    case ClassificationTypes.fortification:
                       icon_texture = _mgTexFortification;
                       break;
                    case ClassificationTypes.mortar:
                       icon_texture = _mgTexArtillery;
                       break;
                    case ClassificationTypes.howitzer:
                       icon_texture = _mgTexArtillery;
                       break;                       
                    case ClassificationTypes.human:
                       icon_texture = _mgTexHuman;
                       break;
                   default:
                       icon_texture = _mgTexUnknown;
                       break;
                }

            }

            Color iconColor;

            // Selected icons are tinted with the mission colour scheme's selected-icon colour;
            // others use white, which leaves the texture unchanged.
            if (unit.IsSelected())
                iconColor = mission._textures.ColorScheme.ColorSelectedMGIcon;
            else
                iconColor = Color.White;

            float halfSize = 0.5f * size;
            // The scale makes the icon's width equal to size: size 32 over a 64 px texture gives
            // 0.5.
            float scale = size / icon_texture.GetLevelDescription(0).Width;

            // Scales, rotates about the icon centre (halfSize, halfSize), then moves the top-left
            // to center - halfSize; the angle is -(azimuth° in radians - π/2), so azimuth 90 gives
            // no rotation and azimuth 0 gives π/2.
            _sprite.Transform =
                Matrix.AffineTransformation2D(scale, new Vector2(halfSize, halfSize), 
                                              -(float)(Math.PI * unit.Azimuth / 180.0 - Math.PI / 2.0), 
                                              new Vector2(center.X - halfSize, center.Y - halfSize));
            _sprite.Draw(icon_texture, Rectangle.Empty, Vector3.Empty, Vector3.Empty, iconColor);
            return true;
        }

        // render MP supports
        private void RenderMGSupports(Mission mission, bool selected)
        {
            if (mission == null)
                return;

            _sprite.Begin(SpriteFlags.AlphaBlend);
            try
            {
                foreach (Support support in mission.Supports)
                {
                    // Hidden supports and supports whose selection state differs from the pass
                    // flag are skipped.
                    if (!support.Visible || selected != support.IsSelected())
                        continue;

                    PointF center = _editor.GetWinFromWorld(support.X, support.Y);

                    // A support without a preset gets type -1, which reaches the default branch
                    // and is not drawn.
                    int supportType = support.SupportPreset == null ? -1 : support.SupportPreset.Type;                

                    Texture icon_texture;

                    switch (supportType)
                    {
                        case (int)Support.SupportType.ARTILLERY:
                            icon_texture = support.IsSelected() ? _mgSupportArtSelected : _mgSupportArt;
                            break;

                        case (int)Support.SupportType.ATTACK:
                            icon_texture = support.IsSelected() ? _mgSupportAttackSelected : _mgSupportAttack;
                            break;

                        case (int)Support.SupportType.BOMBER:
                            icon_texture = support.IsSelected() ? _mgSupportBomberSelected : _mgSupportBomber;
                            break;

                        case (int)Support.SupportType.FIGHTER:
                            icon_texture = support.IsSelected() ? _mgSupportFighterSelected : _mgSupportFighter;
                            break;

                        // MISC2 supports share the mortar icons.
                        case (int)Support.SupportType.MISC2:   // MP Mortar support
                        case (int)Support.SupportType.MORTAR:
                            icon_texture = support.IsSelected() ? _mgSupportMortarSelected : _mgSupportMortar;
                            break;

                        case (int)Support.SupportType.RECON:
                            icon_texture = support.IsSelected() ? _mgSupportReconSelected : _mgSupportRecon;
                            break;

                        default: continue;   // Suppports must be of types specified above.
                                             // Otherwise no texture is specified!
                    }
 
                    // Supports are drawn at the texture's native size, whatever the zoom; integer
                    // halving of a 33 px width gives 16, so the icon sits one pixel off centre.
                    int halfSize = icon_texture.GetLevelDescription(0).Width / 2;

                    _sprite.Transform =
                            Matrix.AffineTransformation2D(1.0f, Vector2.Empty, 0,
                                                          new Vector2(center.X - halfSize, center.Y - halfSize));

                    _sprite.Draw(icon_texture, Rectangle.Empty,
                             Vector3.Empty, Vector3.Empty,
                             Color.White);
    
                }
            }
            finally
            {
                _sprite.End();
            }
        }

        // render MP Places
        private void RenderMPPlaces(Mission mission, bool selected)
        {
            // A null mission and missions of type none both return before any drawing.
            if (mission == null)
                return;

            // in single player mode we never reach this
            // method since MPPlaces option is disabled

            if (mission.MPType == Mission.eMPType.none)
                return;

            // Every pass below walks the same NetSpawn areas and DeplPlaces and applies the same
            // visibility, null and selection filters.
            NetSpawn netSpawn = mission.NetSpawn;

            // ***************** 
            // RENDER LINKS

            Color linkColor = MissionEditorPlugin.Options.Drawing.ColorMPPlaceBorder;
            // First pass: each Pos-to-Target link is drawn at the configured arrow width in the
            // border colour.
            _line.Width = (float)MissionEditorPlugin.Options.Drawing.WidthMPPlaceArrow;
            _line.Begin();
            try
            {
                // each Area in MPArea collection
                foreach (MPArea area in netSpawn.Areas)
                {
                    // each MPPlace in MPArea 
                    foreach (MPPlace place in area.MPPlaces.DeplPlaces)
                    {
                        if (place.Visible)
                        {
                            // Places missing either end are skipped in every pass, so they get no
                            // line, box or label.
                            if (place.Pos == null || place.Target == null) continue;

                            // A place counts as selected when either of its two points is
                            // selected.
                            bool isSelected = place.Pos.IsSelected() || place.Target.IsSelected();
                            if (selected != isSelected) continue;

                            PointF pos = _editor.GetWinFromWorld(place.Pos.X, place.Pos.Y);
                            PointF target = _editor.GetWinFromWorld(place.Target.X, place.Target.Y);

                            Graphics2D.DrawLine(_line, pos.X, pos.Y, target.X, target.Y, linkColor);
                        }
                    }
                }
            }
            finally
            {
                _line.End();
            }

            // ***************** 
            // RENDER PLACES
            _line.Width = 1;
            // Second pass draws the same links again at width 1 in the normal background colour,
            // over the wider lines from the first pass.
            _line.Begin();
            try
            {
                Color linkColor2 = MissionEditorPlugin.Options.Drawing.ColorNormalMPPlaceBck;

                // each Area in MPArea collection
                foreach (MPArea area in netSpawn.Areas)
                {
                    // each MPPlace in MPArea 
                    // render links Pos -> Target
                    foreach (MPPlace place in area.MPPlaces.DeplPlaces)
                    {
                        if (place.Visible)
                        {
                            if (place.Pos == null || place.Target == null) continue;

                            bool isSelected = place.Pos.IsSelected() || place.Target.IsSelected();
                            if (selected != isSelected) continue;

                            PointF pos = _editor.GetWinFromWorld(place.Pos.X, place.Pos.Y);
                            PointF target = _editor.GetWinFromWorld(place.Target.X, place.Target.Y);

                            Graphics2D.DrawLine(_line, pos.X, pos.Y, target.X, target.Y, linkColor2);
                        }
                    }
                }
            }
            finally
            {
                _line.End();
            }

            // Pixel sizes of the Pos and Target boxes come from drawing options and do not change
            // with zoom.
            int sizePos = MissionEditorPlugin.Options.Drawing.SizeMPPlacePos;
            int sizeTarget = MissionEditorPlugin.Options.Drawing.SizeMPPlaceTarget;

            
            _sprite.Begin(SpriteFlags.AlphaBlend);
            // Converts a pixel size to a sprite scale for the rect texture; a 2 px texture gives
            // 0.5, so 8 px becomes a scale of 4.
            float invSizeRect = 1.0f / _texRect2x2.GetLevelDescription(0).Width;
            try
            {
                // each Area in MPAreaCollection
                foreach (MPArea area in netSpawn.Areas)
                {
                    // each MPPlace in MPArea 
                    // render places
                    // render place border
                    foreach (MPPlace place in area.MPPlaces.DeplPlaces)
                    {
                        if (place.Visible)
                        {
                            if (place.Pos == null || place.Target == null) continue;

                            bool isSelected = place.Pos.IsSelected() || place.Target.IsSelected();
                            if (selected != isSelected) continue;

                            // Pos and Target boxes are drawn after the links, so the boxes cover
                            // the line ends.
                            RenderMPPlacePoint(place.Pos, invSizeRect, (int)sizePos, (int)sizePos);
                            RenderMPPlacePoint(place.Target, invSizeRect, (int)sizeTarget, (int)sizeTarget);
                        }
                    }
                }
            }
            finally
            {
                _sprite.End();
            }


            //*****************
            // RENDER AREA names
            foreach (MPArea area in netSpawn.Areas)
            {
                // place number
                int ii = 0;
                // each MPPlace in MPArea 
                // area name
                foreach (MPPlace place in area.MPPlaces.DeplPlaces)
                {
                    // The counter rises before any filter, so a label is the place's 1-based
                    // position in DeplPlaces: the third place is Z3 even when the first is hidden.
                    ii++;
                    if (place.Visible)
                    {
                        if (place.Pos == null || place.Target == null) continue;

                        bool isSelected = place.Pos.IsSelected() || place.Target.IsSelected();
                        if (selected != isSelected) continue;

                        PointF pos = _editor.GetWinFromWorld(place.Pos.X, place.Pos.Y);
                        // label text
                        string label = "Z" + ii;

                        // text color
                        Color textColor = mission._textures.ColorScheme.ColorRect;
                        // text position
                        pos.Y += _fontNormal.Description.Height - 7;
                        // The label is drawn below and left of the Pos point, in the rect colour
                        // of the mission colour scheme.
                        pos.X -= 7;

                        _fontNormal.DrawText(null, label, (int)pos.X, (int)pos.Y, textColor);
                    }
                }
            }

            
        }

        /// <summary>
        /// Draws a box one pixel larger on each side in the border colour, then the inner box over
        /// it.
        /// </summary>
        private void RenderMPPlacePoint(MissionPoint point, float invSize, float dimX, float dimY)
        {      
            // Border size is dim + 2; with dim 8 and a 2 px texture, the border scale is 10 * 0.5
            // = 5 (10 px) and the inner scale 4 (8 px), both centred on the point.
            PointF pos = _editor.GetWinFromWorld(point.X, point.Y);
            float border_size = dimX + 2;
            float border_size2 = dimY + 2;

            // render place border
            _sprite.Transform =
                Matrix.Transformation2D(Vector2.Empty, 0, new Vector2(border_size * invSize, border_size2 * invSize), Vector2.Empty, 0, new Vector2(pos.X - border_size/2.0f, pos.Y - border_size2/2.0f));
                

            Color colorBorder =  MissionEditorPlugin.Options.Drawing.ColorMPPlaceBorder;
            _sprite.Draw(_texRect2x2, Rectangle.Empty, Vector3.Empty, Vector3.Empty, colorBorder);

            // render place
            _sprite.Transform =
                Matrix.Transformation2D(Vector2.Empty, 0, new Vector2(dimX * invSize, dimY * invSize), Vector2.Empty, 0, new Vector2(pos.X - dimX/2.0f, pos.Y - dimY/2.0f));

            
            Color colorSelectedPlace = MissionEditorPlugin.Options.Drawing.ColorSelectedMPPlaceBck; // rect color
            Color colorPlace = MissionEditorPlugin.Options.Drawing.ColorNormalMPPlaceBck; // rect color

            // Highlighting follows this single point's selection, while the caller's pass uses the
            // selection of either end.
            _sprite.Draw(_texRect2x2, Rectangle.Empty, Vector3.Empty, Vector3.Empty, point.IsSelected() ? colorSelectedPlace : colorPlace);
        }

        // render lines for MM Territory
        private void RenderLinesMGTerritory(Mission mission, float zoom)
        {
            // Width, dash pattern and pattern scale come from options; scaling the pattern by zoom
            // keeps dashes the same length in world units.
            _line.Width = MissionEditorPlugin.Options.Drawing.TerritoryLineWidth;
            _line.Pattern = MissionEditorPlugin.Options.Drawing.TerritoryLinePattern;
            _line.PatternScale = MissionEditorPlugin.Options.Drawing.TerritoryLinePatternScale * zoom;
            _line.Begin();
            try
            {
                // render rect 
                Graphics2D.DrawRect(_line, _editor.GetWinRectFromWorld(mission.Territory.RectangleF), mission.Territory.Color);
            }
            finally
            {
                _line.End();
            }
        }

        // render lines for MM rects
        private void RenderLinesMGRects(Mission mission, Color selectedRect, float zoom)
        {
            // Rect lines use option-driven width and dashes, and the pattern scale grows with zoom
            // like the territory line.
            _line.Width = MissionEditorPlugin.Options.Drawing.RectLineWidth;
            _line.Pattern = MissionEditorPlugin.Options.Drawing.RectLinePattern;
            _line.PatternScale = MissionEditorPlugin.Options.Drawing.RectLinePatternScale * zoom;
            _line.Begin();
            try
            {
                // render rect or arrays
                RenderLineArrayCollection(mission, selectedRect);

                // render rects
                foreach (MissionRect rect in mission.AllRectsEnumerator)
                {
                    // In this path rects are drawn with their own colour and the plain outline,
                    // whatever their selection state.
                    RenderLineMissionRect(rect, /* selected */ false);
                }
            }
            finally
            {
                _line.End();
            }
        }

        // render army array collection
        private void RenderLineArrayCollection(Mission mission, Color selectedRect)
        {
            // prev holds the window-space PointF or RectangleF of the previous point or rect in
            // the array; number counts the labels drawn for the array.
            Color arrayColor;
            bool selected;
            object prev;
            int number;

            // render all arrays from all collections
            foreach (MissionArray array in mission.MissionArrayCollection)
            {
                if (!array.Visible)
                    continue;

                // first it select not selected color
                arrayColor = array.Color;

                // then it check if array contains selected rect or point ...
                selected = Selection.Instance.Contains(array);
                // Selected arrays use the selection colour, and only selected arrays get labels.
                if (selected)
                    arrayColor = selectedRect;

                // Both are reset for each array, so links never join objects from two arrays and
                // labels start at [1].
                prev = null;
                number = 0;

                // ... for each point from rect inc selected and draw lines
                foreach (MissionObjectLink link in array)
                {


                    // Links whose object is neither a point nor a rect are ignored and leave prev
                    // unchanged, so the next point or rect links to the last one drawn.
                    if (link.GetObject() is MissionPoint)
                    {
                        MissionPoint point = (MissionPoint)link.GetObject();
                        PointF cp = _editor.GetWinFromWorld(point.X, point.Y);
                        if (null == prev) // if it is first point
                        {
                            // The first object of a selected array gets label [1] because the
                            // counter is pre-incremented.
                            if (selected)
                                _fontNormal.DrawText(
                                    null, "" + array.Name + "[" + ++number + "]",
                                    (int)cp.X,
                                    (int)cp.Y,
                                    arrayColor);

                            prev = cp;
                            continue;
                        }

                        // Point after point draws one line.
                        if (prev is PointF) // previos point is point
                        {
                            PointF p = (PointF)prev;
                            Graphics2D.DrawLine(_line, p.X, p.Y, cp.X, cp.Y, arrayColor);
                        }

                        // Rect then point draws four lines, one from each corner of the rect to
                        // the point.
                        if (prev is RectangleF) // previos point is rect
                        {
                            RectangleF r = (RectangleF)prev;

                            Graphics2D.DrawLine(_line, r.X, r.Y, cp.X, cp.Y, arrayColor);
                            Graphics2D.DrawLine(_line, r.X + r.Width, r.Y, cp.X, cp.Y, arrayColor);
                            Graphics2D.DrawLine(_line, r.X + r.Width, r.Y + r.Height, cp.X, cp.Y, arrayColor);
                            Graphics2D.DrawLine(_line, r.X, r.Y + r.Height, cp.X, cp.Y, arrayColor);

                        }

                        if (selected)
                            _fontNormal.DrawText(
                                null, "" + array.Name + "[" + ++number + "]",
                                (int)cp.X,
                                (int)cp.Y,
                                arrayColor);

                        prev = cp;

                    }

                    // link to rect
                    if (link.GetObject() is MissionRect)
                    {
                        MissionRect rect = (MissionRect)link.GetObject();
                        RectangleF r = _editor.GetWinRectFromWorld(rect.RectangleF);

                        if (null == prev) // if it is first point
                        {
                            // A rect that starts the array is outlined in the array colour,
                            // thickened when the array is selected.
                            RenderLineMissionRect(rect, arrayColor, selected);

                            if (selected)
                                _fontNormal.DrawText(
                                    null, "" + array.Name + "[" + ++number + "]",
                                    (int)r.X,
                                    (int)r.Y,
                                    arrayColor);

                            prev = r;
                            continue;
                        }

                        // Point then rect: four lines fan from the point to the rect's corners.
                        if (prev is PointF) // previos point is point
                        {
                            PointF p = (PointF)prev;
                            Graphics2D.DrawLine(_line, p.X, p.Y, r.X, r.Y, arrayColor);
                            Graphics2D.DrawLine(_line, p.X, p.Y, r.X + r.Width, r.Y, arrayColor);
                            Graphics2D.DrawLine(_line, p.X, p.Y, r.X + r.Width, r.Y + r.Height, arrayColor);
                            Graphics2D.DrawLine(_line, p.X, p.Y, r.X, r.Y + r.Height, arrayColor);
                        }

                        // Rect then rect: matching corners are joined, so the two rects appear
                        // linked as a prism.
                        if (prev is RectangleF) // previos point is rect
                        {
                            RectangleF rl = (RectangleF)prev;

                            Graphics2D.DrawLine(_line, rl.X, rl.Y, r.X, r.Y, arrayColor);
                            Graphics2D.DrawLine(_line, rl.X + rl.Width, rl.Y, r.X + r.Width, r.Y, arrayColor);
                            Graphics2D.DrawLine(_line, rl.X + rl.Width, rl.Y + rl.Height, r.X + r.Width, r.Y + r.Height, arrayColor);
                            Graphics2D.DrawLine(_line, rl.X, rl.Y + rl.Height, r.X, r.Y + r.Height, arrayColor);
                        }

                        RenderLineMissionRect(rect, arrayColor, selected);

                        if (selected)
                            _fontNormal.DrawText(
                                null, "" + array.Name + "[" + ++number + "]",
                                (int)r.X,
                                (int)r.Y,
                                arrayColor);
 
                        prev = r;
                    }
                }
            }
        }

        // render MissionRects
        private void RenderLineMissionRect(MissionRect rect, bool selected)
        {
            // Hidden rects are skipped entirely.
            if (!rect.Visible)
                return;

            Color rectColor;

            // if selected, change color
            if (selected) {
                // Selected rects are white, the others use their own colour; the three-argument
                // overload also thickens selected outlines.
                rectColor = Color.White;
            }
            // not selected rect
            else 
            {
                rectColor = rect.Color;
            }

            RenderLineMissionRect(rect, rectColor, selected);
        }

        // render names of arrays and points
        private void RenderLineNamedPoints(Mission mission, Color selectedRect, Color colorPoint)
        {
            // Draws each visible point as a six-segment circle of radius 2 * zoom; point names are
            // drawn by RenderLineRectPointNames.
            Color pointColor;

            // then render all points from all collections

            // Left
            foreach (MissionPoint point in mission.Points)
            {
                if (!point.Visible)
                    continue;
                // first it select not selected color
                pointColor = colorPoint;

                // then it check if point is selected...
                if (Selection.Instance.Contains(point))
                    pointColor = selectedRect;

                // ... and draw name for this point
                PointF p = _editor.GetWinFromWorld(point.X, point.Y);
                // The selection colour comes from the caller, and other points use the configured
                // point colour.
                Graphics2D.DrawCircle(_line, p.X, p.Y, 2.0f * _editor.Zoom, 6, pointColor);
            }
        }

        // render MM Zones
        private void RenderLineNamedZones(Mission mission)
        {
            foreach (MissionQuadrilateral q in mission.Zones)
            {
                if (!q.Visible)
                    continue;

                // DraggablePoint -1 stands for the whole zone, and 0 to 3 for one corner; the
                // outline is highlighted only when the zone is selected with -1.
                bool selected = Selection.Instance.Contains(q);
                Color selectedColor = q.Mission._textures.ColorScheme.ColorSelectionQuadraliteral; // rect color
                // The selection colour is read through the zone's own mission colour scheme.
                Color color = (selected && -1 == q.DraggablePoint) ? selectedColor : q.Color;

                PointF p0 = _editor.GetWinFromWorld(q.X0, q.Y0);
                PointF p1 = _editor.GetWinFromWorld(q.X1, q.Y1);
                PointF p2 = _editor.GetWinFromWorld(q.X2, q.Y2);
                PointF p3 = _editor.GetWinFromWorld(q.X3, q.Y3);

                Graphics2D.DrawLine(_line, p0.X, p0.Y, p1.X, p1.Y, color);
                Graphics2D.DrawLine(_line, p1.X, p1.Y, p2.X, p2.Y, color);
                Graphics2D.DrawLine(_line, p2.X, p2.Y, p3.X, p3.Y, color);
                Graphics2D.DrawLine(_line, p3.X, p3.Y, p0.X, p0.Y, color);

                // A corner is highlighted when the whole zone is selected or when its index equals
                // DraggablePoint, even if the zone is not in the selection.
                Graphics2D.DrawCircle(_line, p0.X, p0.Y, 2.0f * _editor.Zoom, 6, selected && -1 == q.DraggablePoint || 0 == q.DraggablePoint ? selectedColor : q.Color);
                Graphics2D.DrawCircle(_line, p1.X, p1.Y, 2.0f * _editor.Zoom, 6, selected && -1 == q.DraggablePoint || 1 == q.DraggablePoint ? selectedColor : q.Color);
                Graphics2D.DrawCircle(_line, p2.X, p2.Y, 2.0f * _editor.Zoom, 6, selected && -1 == q.DraggablePoint || 2 == q.DraggablePoint ? selectedColor : q.Color);
                Graphics2D.DrawCircle(_line, p3.X, p3.Y, 2.0f * _editor.Zoom, 6, selected && -1 == q.DraggablePoint || 3 == q.DraggablePoint ? selectedColor : q.Color);

                // The name goes just below the first corner, always in the zone's colour.
                p0.Y += _fontNormal.Description.Height - 2;
                _fontNormal.DrawText(null, q.Name, (int)p0.X, (int)p0.Y, q.Color);
            }
        }

        // render all sounds from mission
        private void RenderLineSounds(Mission mission)
        {
            Color soundColor;

            foreach (MissionSound sound in mission.Sounds)
            {
                // Selected sounds show their marker and label in yellow, the others in white.
                soundColor = sound.IsSelected() ? Color.Yellow : Color.White;

                RectangleF soundRect = _editor.GetWinRectFromWorld(sound.GetWorldRect());

                // The sound's world rect is always outlined in light green; the marker is a
                // three-segment circle, that is a triangle, of radius 4 * zoom.
                Graphics2D.DrawRect(_line, soundRect, Color.LightGreen);

                PointF point = _editor.GetWinFromWorld(sound.Position.X, sound.Position.Y);
                Graphics2D.DrawCircle(_line, point.X, point.Y, 4 * _editor.Zoom, 3, soundColor);
                // The label sits just below the sound's position.
                _fontNormal.DrawText(null, sound.ToString(), (int)point.X, (int)point.Y + _fontNormal.Description.Height - 2, soundColor);

            }
        }

        // render mission effects
        private void RenderLineEffects(Mission mission)
        {
            Color effectColor;
            foreach (MissionEffect effect in mission.Effects)
            {
                // Yellow marks a selected effect and white an unselected one; the outer shape
                // stays green.
                effectColor = effect.IsSelected() ? Color.Yellow : Color.White;

                PointF point = _editor.GetWinFromWorld(effect.Position.X, effect.Position.Y);
                // A four-segment circle, a diamond, of radius 12 * zoom marks the effect, with a
                // one-pixel circle at its centre.
                float size = 12 * _editor.Zoom;

                Graphics2D.DrawCircle(_line, point.X, point.Y, size, 4, Color.Green);
                Graphics2D.DrawCircle(_line, point.X, point.Y, 1, 8, effectColor);

                // The label starts size + 6 px to the right of the centre, so it clears the
                // diamond at any zoom.
                _fontNormal.DrawText(null, effect.ToString(), (int)(point.X + size + 6), (int)point.Y + _fontNormal.Description.Height + 2, effectColor);
            }
        }

        // render units for MissionEditor only, there is no difference here for release version
        private void RenderLineUnits(RectangleF clientRect, Mission mission, float zoom)
        {
            // 1) Army-level units (non-MP)

            // each army in mission
            foreach (MissionArmy army in mission.Armies)
            {
                // get unit color
                Color unitColor = army.Color;

                // each unit in army
                foreach (MissionUnit unit in army.AllUnitsEnumerator)
                {
                    // Every unit of every army is drawn in its army's colour; renderArmyUnit
                    // handles visibility and culling.
                    renderArmyUnit(clientRect, unitColor, unit);
                } // end of units
            } // end of armis

            // 2) Net army composition units

            if(mission.MPType != Mission.eMPType.none 
                && Mission.ALLOW_NET_ARMY_COMPOSITION)
            {
                // Reserve units of multiplayer army compositions are added only for multiplayer
                // missions with net army composition allowed; armies without a composition or
                // reserves are skipped.
                foreach (MissionArmy army in mission.Armies)
                {
                    if (army == null || army.getMPArmyComposition() == null || army.getMPArmyComposition().Reserves == null)
                        continue;

                    // get unit color
                    Color unitColor = army.Color;

                    foreach (MissionUnit unit in army.getMPArmyComposition().Reserves.Army.AllUnitsEnumerator)
                    {
                        renderArmyUnit(clientRect, unitColor, unit);
                    }
                }
            }

        }

        // renders a MissionUnit at Army-level, loaded from regular Mission or Multiplayer Mission
        private void renderArmyUnit(RectangleF clientRect, Color unitColor, MissionUnit unit)
        {
            // Hidden units are skipped; RenderLineUnit then draws the texture and returns false
            // for culled units, which ends the unit here.
            if (!unit.Visible)
                return; // continue if not visible

            // try to draw unit, check if unit in client rect
            if (!RenderLineUnit(clientRect, unit))
                return;

            // compute center of unit
            PointF center = _editor.GetWinFromWorld(unit.Point.Value);
            // compute rect for unit
            RectangleF rect = _editor.GetWinRectFromWorld(unit.GetWorldRect());
            // draw unit in circle
            Graphics2D.DrawCircle(_line, center.X, center.Y, rect.Height / 2.0f, 16, unitColor);
            // render azimuth dragger
            UnitAzimuthDragger dragger = unit.AzimuthDragger;
            // A line from the unit centre to its azimuth dragger shows the facing direction.
            PointF selectorCenter = _editor.GetWinFromWorld(dragger.GetWorldPoint());
            Graphics2D.DrawLine(_line, center.X, center.Y, selectorCenter.X, selectorCenter.Y, unitColor);
            // if unit is selected
            if (unit.IsSelected())
            {
                // draw all required selection
                Graphics2D.DrawRect(_line, rect, Color.White);
                // Selected units get a white rect around them and, with Selectors on, a yellow
                // rect around the dragger handle.
                if (_renderFlags.Selectors) // if selectors must be painted
                {
                    RectangleF selRect = _editor.GetWinRectFromWorld(dragger.GetWorldRect());
                    Graphics2D.DrawRect(_line, selRect, Color.Yellow);
                }
            }
        }


        // render group rects
        private void RenderLineGroupRects(Mission mission, float zoom)
        {
            // for each army
            foreach (MissionArmy army in mission.Armies)
            {
                // for each group
                foreach (MissionGroup group in army.Groups)
                {
                    // Crew groups are skipped; every other group gets a box around its unit
                    // positions.
                    if (group.isCrewGroup()) // crew groups don't have rectangles
                        continue;

                    // Starting at the extreme float values lets the first unit set both the
                    // minimum and the maximum.
                    float minx = float.MaxValue;
                    float miny = float.MaxValue;
                    float maxx = float.MinValue;
                    float maxy = float.MinValue;
                    // compute min and max points
                    foreach (MissionUnit unit in group.Units)
                    {
                        minx = Math.Min(minx, unit.Point.X);
                        maxx = Math.Max(maxx, unit.Point.X);
                        miny = Math.Min(miny, unit.Point.Y);
                        maxy = Math.Max(maxy, unit.Point.Y);
                    }

                    // The box is anchored at (minx, maxy) converted to window space, and its size
                    // is the world extent times zoom.
                    PointF point = _editor.GetWinFromWorld(minx, maxy);
                    // With zoom 2 and a spread of 10 world units, width is 20 + 64 * 2 * 0.125 =
                    // 36 px and the box starts 8 px left of the anchor.
                    RectangleF rect = new RectangleF(
                        point.X - 32 * zoom * GROUP_RECT_SCALE_FACTOR,
                        point.Y - 16 * zoom * GROUP_RECT_SCALE_FACTOR,
                        (maxx - minx) * zoom + 64 * zoom * GROUP_RECT_SCALE_FACTOR,
                        (maxy - miny) * zoom + 32 * zoom * GROUP_RECT_SCALE_FACTOR);

               
                    // render rect
                    Graphics2D.DrawRect(_line, rect, MissionEditorPlugin.Options.Drawing.GroupRegionColor);

                    // if zoom is big enough
                    if (zoom > 2)
                        _fontSmall.DrawText(null, group.Name, (int)rect.X, (int)(rect.Y + _fontSmall.Description.Height), MissionEditorPlugin.Options.Drawing.GroupRegionColor);
                }
            }
        }

        // render unit for MissionEditor only, there is no difference here for release version
        private bool RenderLineUnit(RectangleF clientRect, MissionUnit unit)
        {
            // Returns false only when the unit's centre is outside the client rect; it returns
            // true even when no texture is found to draw.
            PointF center = _editor.GetWinFromWorld(unit.GetWorldPoint());
            RectangleF rect = _editor.GetWinRectFromWorld(unit.GetWorldRect());

            if (!clientRect.Contains(center))
                return false;

            // A unit with a texture name but no texture object gets it again from Resources, as
            // after a lost device.
            if (null == unit.m_texture && null != unit.m_textureName)
            {
                // reinitializes texture in case of lost device
                unit.m_texture = Resources.Instance.GetTexture(unit.m_textureName);
            }

            // Falls back to a generic icon chosen by unit kind when the unit has no texture of its
            // own.
            Texture tex = GetUnitTexture(unit);
            if (null != tex) // we have something to render
            {
                // Must be called while _line is begun: the line is ended for the sprite draw and
                // begun again in finally.
                _line.End();
                _sprite.Begin(SpriteFlags.AlphaBlend);
                try
                {
                    // Writing M11 and M22 into a translation-only matrix stretches the texture to
                    // the rect on each axis; a 24x12 px rect over a 64x64 texture gives 0.375 and
                    // 0.1875.
                    float sizeX = rect.Width / tex.GetLevelDescription(0).Width;
                    float sizeY = rect.Height / tex.GetLevelDescription(0).Height;

                    Matrix m = Matrix.AffineTransformation2D(1, Vector2.Empty, 0, new Vector2(rect.Left, rect.Top));
                    m.M11 = sizeX;
                    m.M22 = sizeY;

                    _sprite.Transform = m;
                    _sprite.Draw(tex, Rectangle.Empty, Vector3.Empty, Vector3.Empty, Color.White);
                }
                finally
                {
                    _sprite.End();
                    _line.Begin();
                }
            }

            return true;
        }

        // returns texture for specified unit
        private Texture GetUnitTexture(MissionUnit unit)
        {
            // The unit's own texture wins; otherwise human, detachment and container are tested in
            // that order, and any other unit gets the generic unit icon.
            if (unit.m_texture != null)
                return unit.m_texture;

            if (unit.IsHuman())
                return _texHuman;

            if (unit.IsDetachment())
                return _texDetachment;

            if (unit.IsContainer())
                return _texItem;

            return _texUnit;
        }

        // render selection rect
        private void RenderLineSelectionRect(Mission mission)
        {
            // No mission means nothing to draw and no read of the colour scheme.
            if (null == mission)
                return;

            // The editor returns null when no selection rectangle is visible; its coordinates are
            // used as they are, without conversion.
            Rect selectionRect = _editor.GetVisibleSelection();

            if (null != selectionRect)
            {
                
                Graphics2D.DrawRect(
                    _line,
                    selectionRect.X,
                    selectionRect.Y,
                    selectionRect.Width,
                    selectionRect.Height,
                    mission._textures.ColorScheme.ColorSelectionRect); // rect color
            }
        }

        // render rect point names
        private void RenderLineRectPointNames(Color colorPoint, Mission mission)
        {
            // MissionEditor style draws rect names and point names; the other style draws only
            // rect names, in one of two layouts.
            if (_missionEditorStyle)
            {
                // get text color
                Color color = MissionEditorPlugin.Options.Drawing.ColorRect;

                // render each rect name
                foreach (MissionRect rect in mission.AllRectsEnumerator)
                {
                    if (!rect.Visible)
                        continue;

                    // text position
                    PointF pos = _editor.GetWinFromWorld(rect.X, rect.Y + rect.Height);
                    // Names sit just under the world point (X, Y + Height), converted to window
                    // space.
                    pos.Y += _fontNormal.Description.Height - 2;

                    _fontNormal.DrawText(null, rect.Name, (int)pos.X, (int)pos.Y, color);
                }

                // render point name
                foreach (MissionPoint point in mission.Points)
                {
                    if (!point.Visible)
                        continue;

                    // text position
                    PointF pos = _editor.GetWinFromWorld(point.X - 2, point.Y + 2);
                    pos.Y += _fontNormal.Description.Height - 2;

                    _fontNormal.DrawText(null, point.Name, (int)pos.X, (int)pos.Y, colorPoint);
                }
            }
            else
            {
                // When RectNamesEditorStyle is set, the mg style uses the editor layout but
                // colours each name with its rect's colour.
                if (_renderFlags.RectNamesEditorStyle)
                {
                    foreach (MissionRect rect in mission.AllRectsEnumerator)
                    {
                        if (!rect.Visible)
                            continue;

                        // text position
                        PointF pos = _editor.GetWinFromWorld(rect.X, rect.Y + rect.Height);
                        pos.Y += _fontNormal.Description.Height - 2;

                        _fontNormal.DrawText(null, rect.Name, (int)pos.X, (int)pos.Y, rect.Color);
                    }

                }
                else // MM
                {
                    // render rects
                    foreach (MissionRect rect in mission.AllRectsEnumerator)
                    {
                        if (!rect.Visible)
                            continue;

                        // The bold text is measured so it can be centred on the rect's middle; the
                        // integer halving can shift it by up to one pixel.
                        Rectangle size = _fontBold.MeasureString(null, rect.Name, DrawTextFormat.None, rect.Color);

                        // text position
                        PointF pos = _editor.GetWinFromWorld(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                        pos.Y -= size.Height / 2; // subtract half of the height of the text bounding rect
                        pos.X -= size.Width / 2;

                        _fontBold.DrawText(null, rect.Name, (int)pos.X, (int)pos.Y, rect.Color);
                    }
                }
            }
        }

        // render miliection trees
        private void RenderTrees(Mission mission, bool bushes)
        {
            // Draws each tree of the requested kind as a tinted circle texture sized to its
            // radius.
            _sprite.Begin(SpriteFlags.AlphaBlend);
            try
            {
                float zoom = _editor.Zoom;
                // scale * R makes the circle 2 * R * zoom px wide: zoom 3, texture 64, R 2 gives
                // 0.1875, that is 12 px.
                float scale = zoom * 2.0f / _texCircle.GetLevelDescription(0).Width;
                foreach (TreeObject tree in mission.Trees)
                {
                    // check which render to render
                    if ((!bushes && tree.type != 1) || (bushes && tree.type == 1))
                    {
                        // Type 0 uses the tree colour, type 1 the bush colour and any other type
                        // the fir colour.
                        Color treeColor = MissionEditorPlugin.Options.Drawing.ColorTree;
                        switch (tree.type)
                        {
                            case 0:
                                treeColor = MissionEditorPlugin.Options.Drawing.ColorTree;
                                break;
                            case 1:
                                treeColor = MissionEditorPlugin.Options.Drawing.ColorBush;
                                break;
                            default:
                                treeColor = MissionEditorPlugin.Options.Drawing.ColorFir;
                                break;
                        }

                        PointF pos = _editor.GetWinFromWorld(tree.x, tree.y);
                        // Shifting by zoom * R from the projected position centres the circle on
                        // the tree.
                        _sprite.Transform = Matrix.AffineTransformation2D(scale * tree.R, Vector2.Empty, 0f, new Vector2(pos.X - zoom * tree.R, pos.Y - zoom * tree.R));
                        _sprite.Draw(_texCircle, Rectangle.Empty, Vector3.Empty, Vector3.Empty, treeColor);
                    }
                }
            }
            finally
            {
                _sprite.End();
            }
        }

        // render all statics from mission
        private void RenderStatics(Mission mission)
        {
            // Draws each static as a rotated box: one pass of full-size borders, then a pass of
            // fills 4 px smaller, and window hooks collected for circles drawn after the sprite
            // pass.
            hookLocations.Clear();

            float zoom = _editor.Zoom;
            // DoNotModifyRenderState keeps the device's current render state for these sprite
            // draws.
            _sprite.Begin(SpriteFlags.AlphaBlend | SpriteFlags.DoNotModifyRenderState);
            try
            {
                Color borderColor = MissionEditorPlugin.Options.Drawing.StaticsColorBorder;
                // The rect texture is scaled to each box's pixel size through this reciprocal.
                float invSizeRect = 1.0f / _texRect2x2.GetLevelDescription(0).Width;
                foreach (StaticObject s in mission.Statics)
                {
                    PointF pos = _editor.GetWinFromWorld(s.x, s.y);
                    // Width and height come from Box[3] - Box[0] and Box[4] - Box[1], times zoom,
                    // so boxes grow with zoom.
                    float width = (s.Box[3] - s.Box[0]) * zoom;
                    float height = (s.Box[4] - s.Box[1]) * zoom;
                    // The box is rotated by -a degrees about its own centre, then placed so its
                    // centre lands on the static's window position.
                    _sprite.Transform = Matrix.Transformation2D(Vector2.Empty, 0, new Vector2(width * invSizeRect, height * invSizeRect), new Vector2(width / 2, height / 2), (float)-Math.PI * s.a / 180, new Vector2(pos.X - width / 2, pos.Y - height / 2));
                    _sprite.Draw(_texRect2x2, Rectangle.Empty, Vector3.Empty, Vector3.Empty, borderColor);
                }

                // The second pass draws fills 4 px smaller than the borders, leaving about 2 px of
                // border colour on each side.
                foreach (StaticObject s in mission.Statics)
                {
                    PointF pos = _editor.GetWinFromWorld(s.x, s.y);
                    float width = (s.Box[3] - s.Box[0]) * zoom - 4;
                    float height = (s.Box[4] - s.Box[1]) * zoom - 4;
                    // Widths or heights that shrink to zero or below are clamped to 0.5 px so
                    // small statics still get a fill.
                    if (width <= 0)
                        width = 0.5f;
                    if (height <= 0)
                        height = 0.5f;
                    _sprite.Transform = Matrix.Transformation2D(Vector2.Empty, 0, new Vector2(width * invSizeRect, height * invSizeRect), new Vector2(width / 2, height / 2), (float)-Math.PI * s.a / 180, new Vector2(pos.X - width / 2, pos.Y - height / 2));
                    // Fills take their alpha from the border colour and their RGB from the
                    // static's editor colour.
                    Color c = Color.FromArgb(borderColor.A, s.EditorColor.R, s.EditorColor.G, s.EditorColor.B);
                    _sprite.Draw(_texRect2x2, Rectangle.Empty, Vector3.Empty, Vector3.Empty, c);

                    if (s.WindowHooksData != null && s.WindowHooksData.Values.Count > 0)
                    {
                        // The hook key is the model path up to and including its last backslash,
                        // followed by the prop title; a model path without a backslash gives no
                        // hooks.
                        string model = (string)s._prop.MeshLive[0];
                        if (model.Length > 0)
                        {
                            var modelPath = model.LastIndexOf("\\");
                            if (modelPath != -1)
                            {
                                string exactFileName = model.Substring(0, modelPath+1) + s._prop.Title;
                                if (s.WindowHooksData.TryGetValue(exactFileName, out var hooks))
                                {
                                    foreach (var hook in hooks)
                                    {
                                        // Each hook offset is rotated by the static's angle in
                                        // radians and added to the static's world position before
                                        // conversion to window space.
                                        var newH = Graphics2D.RotatePoint(hook.X, hook.Y, s.a / 180.0 * Math.PI);
                                        var newHook = _editor.GetWinFromWorld(s.x + newH.X, s.y + newH.Y);

                                        hookLocations.Add(newHook);
                                    }
                                }
                            }
                        }
                    }
                }

                
            }
            finally
            {
                // Hooks are drawn after the sprite ends with their own Begin/End on the line
                // drawer, as circles of radius zoom with 12 segments.
                _sprite.End();
                _line.Begin();

                foreach (var hookLocation in hookLocations)
                {
                    Graphics2D.DrawCircle(_line, hookLocation.X, hookLocation.Y, zoom, 12, windowHooksColor);
                }

                _line.End();
            }
        }

        // render camera position
        private void RenderLineCameraPos(Mission mission)
        {
            // do this for Mission Editor only
            if (mission.MPType != Mission.eMPType.none || !_missionEditorStyle)
                return;

            // Only single-player missions in MissionEditor style show the camera: a line from
            // position to target, with small circles at both ends.
            PointF pos = _editor.GetWinFromWorld(mission.CameraCurrentPosition.X, mission.CameraCurrentPosition.Y);
            PointF target = _editor.GetWinFromWorld(mission.CameraCurrentTarget.X, mission.CameraCurrentTarget.Y);
            Graphics2D.DrawLine(_line, pos.X, pos.Y, target.X, target.Y, Color.AntiqueWhite);
            Graphics2D.DrawCircle(_line, pos.X, pos.Y, 2, 6, Color.AliceBlue);
            Graphics2D.DrawCircle(_line, target.X, target.Y, 2, 6, Color.Red);
        }

        // render selection formation
        private void RenderLineFormation(float zoom)
        {
            // A formation is drawn only when it holds more than one member.
            if (Selection.Instance.Formation.Size() > 1)
            {
                PointF center = _editor.GetWinFromWorld(Selection.Instance.Formation.Center);
                PointF pos = _editor.GetWinFromWorld(Selection.Instance.Formation.GetWorldPoint());
                RectangleF rect = _editor.GetWinRectFromWorld(Selection.Instance.Formation.GetWorldRect());
                // The circle radius is the formation's R scaled by zoom, and a line joins the
                // centre to the formation handle.
                Graphics2D.DrawCircle(_line, center.X, center.Y, Selection.Instance.Formation.R * zoom, 32, Color.Pink);
                Graphics2D.DrawLine(_line, center.X, center.Y, pos.X, pos.Y, Color.Pink);
                Graphics2D.DrawCircle(_line, pos.X, pos.Y, (float)rect.Width / 2, 8, Color.White);
            }
        }

        // render placeholders
        private void RenderLinePlaceholders(Mission mission, float zoom)
        {
            // Multiplayer missions with net composition allowed draw each army's reserve
            // placeholders; all other missions draw the mission composition's reserves.
            if (mission.MPType != Mission.eMPType.none && Mission.ALLOW_NET_ARMY_COMPOSITION)
            {
                foreach (MissionArmy army in mission.Armies)
                {
                    if (army == null || army.getMPArmyComposition() == null || army.getMPArmyComposition().Reserves == null)
                        continue;

                    foreach (Placeholder p in army.getMPArmyComposition().Reserves.PlaceholdersAll)
                        renderPlaceholder(p, zoom);
                }
            }
            else 
            {         
                foreach (Placeholder p in mission.ArmyComposition.Reserves.PlaceholdersAll)
                    renderPlaceholder(p, zoom);
            }


            // Support groups add their own placeholders, and detachment placeholders add each of
            // their human children.
            foreach (MissionArmy army in mission.Armies)
            {
                foreach (MissionGroup group in army.Groups)
                {
                   if(!group.SupportGroup)
                       continue;

                   foreach (Placeholder p in group.GroupPlaceholders)
                   {
                        renderPlaceholder(p, zoom);

                        if(p is PlaceholderDetachment)
                            foreach(PlaceholderHuman member in ((PlaceholderDetachment)p).Children)
                                renderPlaceholder(member, zoom);
                    }
                }
            }
        }

        private void renderPlaceholder(Placeholder placeholder, float zoom)
        {
            // Null or hidden placeholders are skipped.
            if (placeholder == null || !placeholder.Visible)
                return;

            // get MissionRect for placeholder
            RectangleF phRect = _editor.GetWinRectFromWorld(placeholder.GetWorldRect());

            // texture for vehicle
            Texture phTexture = _texUnit;

            // The classification is lower-cased for matching; a placeholder with no data or no
            // value gets an empty string and the generic unit icon.
            string _class = placeholder.Data != null && placeholder.Data.Classification.Value != null ? placeholder.Data.Classification.Value.ToLower() : "";
            if (_class == "artillery" || _class == "howitzer" || _class == "mortar")
                phTexture = _texArtillery;
            else if (_class == "tanks")
                phTexture = _texTank;
            else if (_class == "detachment")
                phTexture = _texDetachment;
            else if (_class == "car")
                phTexture = _texCar;
            else if (_class == "human")
                phTexture = _texUnit;

            // Humans get the generic unit icon and a smaller drag circle.
            bool userCircle = _class == "human";

        
            
            // render placeholder picture
            float sizeX;
            float sizeY;
            float size;
            // The sprite draw temporarily ends the line drawer, so this method must also be called
            // while _line is begun.
            if (phTexture != null)
            {
                _line.End();
                _sprite.Begin(SpriteFlags.AlphaBlend);
                try
                {
                    // Uniform scaling by the smaller ratio keeps the icon's aspect: a 30x20 px
                    // rect over a 64x64 texture gives 0.3125, a 20x20 px icon at the rect's
                    // top-left.
                    sizeX = phRect.Width / phTexture.GetLevelDescription(0).Width;
                    sizeY = phRect.Height / phTexture.GetLevelDescription(0).Height;
                    size = Math.Min(sizeX, sizeY);

                    _sprite.Transform = Matrix.AffineTransformation2D(size, Vector2.Empty, 0, new Vector2(phRect.Left, phRect.Top));
                    _sprite.Draw(phTexture, Rectangle.Empty, Vector3.Empty, Vector3.Empty, Color.White);
                }
                finally
                {
                    _sprite.End();
                    _line.Begin();
                }
            }

            // Selected placeholders are drawn in white and the others in yellow, for both the
            // centre circle and the azimuth line.
            Color dragColor = placeholder.IsSelected() ? Color.White : Color.Yellow;
            PointF center = _editor.GetWinFromWorld(placeholder.Point.Value);
            // The centre circle has radius 1.5 * zoom for humans and 3 * zoom otherwise, drawn
            // with five segments.
            float csize = userCircle ? 1.5f : 3f;

            // render unit
            Graphics2D.DrawCircle(_line, center.X, center.Y, csize * zoom, 5, dragColor);

            // render azimuth dragger
            UnitAzimuthDragger dragger = placeholder.AzimuthDragger;
            PointF selectorCenter = _editor.GetWinFromWorld(dragger.GetWorldPoint());
            Graphics2D.DrawLine(_line, center.X, center.Y, selectorCenter.X, selectorCenter.Y, dragColor);

            // if unit is selected
            if (placeholder.IsSelected() && _renderFlags.Selectors)
            {
                RectangleF selRect = _editor.GetWinRectFromWorld(dragger.GetWorldRect());
                Graphics2D.DrawRect(_line, selRect, Color.Yellow);
            }

            // render placeholders if zoom is big enough
            if (zoom > 5)
                _fontNormal.DrawText(null, placeholder.Index.ToString(), (int)center.X, (int)center.Y, Color.Yellow);
        }

        // render mission rect
        private void RenderLineMissionRect(MissionRect rect, Color color, bool selected)
        {
            // render rect lines
            RectangleF rectangle = _editor.GetWinRectFromWorld(rect.RectangleF);

            // Every rect gets one outline; selected rects get four more copies that thicken it.
            Graphics2D.DrawRect(_line, rectangle, color);

            
            // The extra copies are offset from the original by (+0.5, 0), (-0.5, 0), (-1, +0.5)
            // and (-1, -0.5) px; only the local copy of the rectangle is changed.
            if (selected) // if point is selected
            {
                rectangle.X += 0.5f;

                Graphics2D.DrawRect(_line, rectangle, color);

                rectangle.X -= 1;

                Graphics2D.DrawRect(_line, rectangle, color);


                rectangle.Y += 0.5f;
                rectangle.X -= 0.5f;

                Graphics2D.DrawRect(_line, rectangle, color);

                rectangle.Y -= 1;

                Graphics2D.DrawRect(_line, rectangle, color);
                
            }
        }

        /// <summary>
        /// Gets <b>Device</b> object associated with this renderer. Could be <b>null</b>.
        /// </summary>
        public Device Device
        {
            // Null before initialization succeeds and after Dispose.
            get { return _device; }
        }

        /// <summary>
        /// Gets value indicating that the device is in reset state.
        /// </summary>
        public bool InResetState
        {
            // True between a lost-device frame and the next successful Reset in RenderScene.
            get { return _inResetState; }
        }
    }
}
