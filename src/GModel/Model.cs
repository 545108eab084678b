/*
 * Loads a Wavefront OBJ mesh and two PNG textures from /Application/mods/<model>/ and draws it
 * with the LightGlow shader. The constructor reads positions, UVs and normals, then expands each
 * triangular face into three unshared vertices. It uploads these, with a zero-filled colour
 * stream, into one vertex buffer. draw sets the matrix and an ambient level, and uses the light
 * flag to choose the image on texture unit 1.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Environment;

namespace GModel
{
    public class Model
    {
        private float[] pos;
        private float[] tex;
        private float[] col;
        private float[] norm;

        private ShaderProgram program;

        private VertexBuffer vbuffer;

        public Texture2D texture;
        public Texture2D texture2;

        public Model(string model)
        {
            //load data from files, first change its format for good upload speed
            List<float[]> p = new List<float[]>();
            // p, t and n hold OBJ data in file order, indexed from 0; v, tt and nn receive the
            // flattened per-vertex streams.
            List<float[]> t = new List<float[]>();
            List<float[]> n = new List<float[]>();
            List<int[]> f = new List<int[]>();

            List<float> v = new List<float>();
            List<float> tt = new List<float>();
            List<float> nn = new List<float>();

            // The reader built on this stream disposes it when the constructor's scope ends.
            FileStream stream = File.OpenRead("/Application/mods/" + model + "/" + model + ".obj");
            using StreamReader reader = new StreamReader(stream);
            while (!reader.EndOfStream)
            {
                string line = reader.ReadLine();
                //Pos
                if (line.StartsWith("v "))
                {
                    line = line.Substring(2);
                    // Values must be separated by single spaces; a doubled space yields an empty
                    // token, which double.Parse rejects.
                    string[] coords = line.Split(' ');
                    // The invariant culture makes '.' the decimal point under any device locale.
                    float x = (float)double.Parse(coords[0], CultureInfo.InvariantCulture);float y = (float)double.Parse(coords[1], CultureInfo.InvariantCulture);float z = (float)double.Parse(coords[2], CultureInfo.InvariantCulture);
                    p.Add(new float[3]{ x,y,z});
                }
                //tex
                if (line.StartsWith("vt "))
                {
                    line = line.Substring(3);
                    string[] coords = line.Split(' ');
                    float u = (float)double.Parse(coords[0], CultureInfo.InvariantCulture);float vv = (float)double.Parse(coords[1], CultureInfo.InvariantCulture);
                    t.Add(new float[2] { u, vv });
                }
                //normals
                if (line.StartsWith("vn "))
                {
                    line = line.Substring(3);
                    string[] coords = line.Split(' ');
                    float x = (float)double.Parse(coords[0], CultureInfo.InvariantCulture);float y = (float)double.Parse(coords[1], CultureInfo.InvariantCulture);float z = (float)double.Parse(coords[2], CultureInfo.InvariantCulture);
                    n.Add(new float[3] { x, y, z });
                }
                //faces
                if (line.StartsWith("f "))
                {
                    line = line.Substring(2);
					string[] parts = line.Split(' ');
                            // Only faces with exactly three tokens are used, so quads are skipped;
                            // a three-token face without both UV and normal indices throws on
                            // parsing or indexing.
                            if(parts.Length==3){
                                string[] parts0=parts[0].Split('/');string[] parts1=parts[1].Split('/');string[] parts2=parts[2].Split('/');
                                // and v t n
                                v.AddRange(p[short.Parse(parts0[0])-1]);v.AddRange(p[short.Parse(parts1[0])-1]);v.AddRange(p[short.Parse(parts2[0])-1]);
                                tt.AddRange(t[short.Parse(parts0[1])-1]);tt.AddRange(t[short.Parse(parts1[1])-1]);tt.AddRange(t[short.Parse(parts2[1])-1]);
                                nn.AddRange(n[short.Parse(parts0[2])-1]);nn.AddRange(n[short.Parse(parts1[2])-1]);nn.AddRange(n[short.Parse(parts2[2])-1]);
                             }
                }
            }
            this.pos = v.ToArray();
            this.tex = tt.ToArray();
            this.norm = nn.ToArray();
            // Four floats per vertex, left at zero, fill the a_Color stream.
            this.col = new float[(pos.Length / 3) * 4];
            //generate shader, load it up
            this.program = new ShaderProgram("/Application/shaders/LightGlow.cgx");
            // The vertex count is the number of position floats divided by three; streams 0 to 3
            // match attribute bindings 0 to 3 below.
            this.vbuffer = new VertexBuffer(pos.Length / 3, VertexFormat.Float3, VertexFormat.Float2, VertexFormat.Float4, VertexFormat.Float3);
            texture = new Texture2D("/Application/mods/" + model + "/" + model + ".png", false);
            // Both model.png and model_g.png must exist for construction to succeed.
            texture2 = new Texture2D("/Application/mods/" + model + "/" + model + "_g.png", false);
            program.SetUniformBinding(0, "WorldViewProj");
            program.SetUniformBinding(1, "ambient");
            program.SetAttributeBinding(0, "a_Position");
            program.SetAttributeBinding(1, "a_TexCoord");
            program.SetAttributeBinding(2, "a_Color");
            program.SetAttributeBinding(3, "a_Normal");

            vbuffer.SetVertices(0, pos);
            vbuffer.SetVertices(1, tex);
            vbuffer.SetVertices(2, col);
            vbuffer.SetVertices(3, norm);
        }

        public void draw(GraphicsContext graphics, Matrix4 worldViewProj,bool light)
        {
            program.SetUniformValue(0, ref worldViewProj);
            // ambient is 0.8 when light is set and 0.2 otherwise; unit 1 then gets the base
            // texture or the _g texture to match.
            program.SetUniformValue(1, light?0.8f:0.2f);
            graphics.SetShaderProgram(program);
            graphics.SetVertexBuffer(0, vbuffer);
            graphics.SetTexture(0, texture);
            graphics.SetTexture(1,light?texture:texture2);
            graphics.DrawArrays(DrawMode.Triangles, 0, pos.Length / 3);
        }
    }
}
