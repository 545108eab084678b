/*
 * Draws one quad over the offscreenWidth by offscreenHeight area with the fse shader, passing a
 * world-view-projection matrix and an integer res. The shader program is static and built by the
 * first instance, so every instance shares it, while each instance owns its vertex buffer. draw
 * clears depth, rebuilds the buffer, binds it, and draws with blending on, then turns blending off
 * again.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

using PlatformerPrototype;

namespace GModel
{
    public class FSQ
    {
        /// <summary>
        /// Null until the first constructor binds uniforms 0 and 1 and attribute 0; later instances
        /// reuse it.
        /// </summary>
        static ShaderProgram program;

        private VertexBuffer vbuffer;

        public FSQ()
        {
            if (program == null)
            {
                program = new ShaderProgram("/Application/shaders/fse.cgx");
                program.SetUniformBinding(0, "WorldViewProj");
                program.SetUniformBinding(1, "res");
                program.SetAttributeBinding(0, "a_Position");
            }
        }

        public void draw(GraphicsContext graphics, int res, Matrix4 worldViewProj)
        {
            // Only depth is cleared, so colour already in the target stays and the quad is blended
            // over it.
            graphics.Clear(ClearMask.Depth);
            float[] p = new float[] {
            0,0,0,
            AppMain.offscreenWidth,0,0,
            0,AppMain.offscreenHeight,0,
            AppMain.offscreenWidth,AppMain.offscreenHeight,0
            };
            // The UVs follow the positions in strip order.
            float[] t = new float[]{
           0,0,
            1,0,
            0,1,
            1,1};
            // The four corners make two triangles as a strip; a new buffer is created each draw and
            // the last one freed.
            if (this.vbuffer != null)
                this.vbuffer.Dispose();
            this.vbuffer = new VertexBuffer(4, VertexFormat.Float3, VertexFormat.Float2);

            vbuffer.SetVertices(0, p);
            vbuffer.SetVertices(1, t);

            program.SetUniformValue(0, ref worldViewProj);
            program.SetUniformValue(1, res);
            graphics.SetShaderProgram(program);
            graphics.SetVertexBuffer(0, vbuffer);
            graphics.Enable(EnableMode.Blend);
            graphics.DrawArrays(DrawMode.TriangleStrip, 0, 4);
            graphics.Disable(EnableMode.Blend);
        }
    }
}
