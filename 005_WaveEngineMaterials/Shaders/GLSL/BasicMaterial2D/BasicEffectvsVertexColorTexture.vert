uniform mat4 WorldViewProj;

attribute vec3 Position0;
attribute vec4 Color0;
attribute vec2 TextureCoordinate0;

varying vec4 vColor;
varying vec2 vTexCoord;

void main()
{
    gl_Position = WorldViewProj * vec4(Position0, 1.0);
    vColor = Color0;
    vTexCoord = TextureCoordinate0;
}
