uniform mat4 WorldViewProj;

attribute vec3 Position0;
attribute vec4 Color0;
attribute vec2 TextureCoordinate0;

varying vec4 color;
varying vec2 texCoord;

void main()
{
    gl_Position = WorldViewProj * vec4(Position0, 1.0);
    color = Color0;
    texCoord = TextureCoordinate0;
}
